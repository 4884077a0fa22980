/*
 * Trigger rule handler: it redeclares Rules with new only to attach the list validator, and
 * returns the same list that RuleHandler owns.
 */
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;
using System.ComponentModel.DataAnnotations;

namespace VALRELIO.Workflow.Process.Handlers
{
    public class TriggerRuleHandler : RuleHandler
    {
        [ProcessListValidator]
        public new ProcessList<Rule> Rules
        {
            get
            {
                return base.Rules;
            }
        }
    }
}
