/*
 * Holds ChangedTargetEnum, a nested enum: All, UI, Service.
 */
namespace VALRELIO.Workflow.Designer
{
    public class DialogTabReLoad
    {
        public enum ChangedTargetEnum { All,UI, Service };
    }
}
