/*
 * A trigger action type that adds nothing to BaseTrigger beyond its own constructor.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;

using VALRELIO.Workflow.Process.Operations;

namespace VALRELIO.Workflow.Process.Common
{
    public class TriggerAction : BaseTrigger
    {
        public TriggerAction()
            : base()
        {

        }
    }
}
