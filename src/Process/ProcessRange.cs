/*
 * A node container that starts through call-activity rules. It swaps the start rule handler for a
 * CallActivityRuleHandler, so CallActivityRules reads the Rules of the same handler instance that
 * StartRules uses.
 */
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process
{
    public class ProcessRange : ProcessNodeContainer
    {
        public ProcessRange()
        {
            IgnoreObjectPathName = true;
        }

        protected override StartRuleHandler DoCreateStartRuleHandler()
        {
            return new CallActivityRuleHandler();
        }

        public ProcessList<Rule> CallActivityRules
        {
            get
            {
                return CallActivityRuleHandler.Rules;
            }
        }

        public CallActivityRuleHandler CallActivityRuleHandler
        {
            get
            {
                // The cast holds because DoCreateStartRuleHandler is overridden above to create
                // this handler type.
                return (CallActivityRuleHandler)StartRuleHandler;
            }            
        }

        public override void Init()
        {
            // Runs before base.Init, so the default call-activity rule is already in place when
            // the inherited Init inspects StartRules and registers the handler.
            if (CallActivityRules.Count == 0)
            {
                CallActivityRule rule = new CallActivityRule();

                rule.Name = "defaultCallActivityRule";

                CallActivityRules.Add(rule);
            }

            base.Init();
        }
    }
}
