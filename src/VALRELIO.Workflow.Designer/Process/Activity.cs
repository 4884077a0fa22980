
/*
 * Common base type for the activity nodes; it adds no members to Unit.
 */
namespace VALRELIO.Workflow.Process.Activities
{
    public class Activity:Unit
    {
        public Activity()
        {
        }        
    }
}
