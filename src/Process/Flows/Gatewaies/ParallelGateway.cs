/*
 * Gives a parallel gateway one default routing rule when it is initialized: a join rule over the
 * input units if Join is set, otherwise a fork rule over the output units.
 */
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Operations;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Process.Gatewaies
{
    public class ParallelGateway : ComplexGateway
    {
        public override void Init()
        {
            if (Join)
            {
                JoinRule rule = new JoinRule();
                rule.Name = "defaultJorkRule";
                rule.UnitsToFlows(InputUnits);
                AddJoinRule(rule);
            }
            else { 
                ForkRule rule = new ForkRule();
                rule.Name = "defaultForkRule";
                rule.UnitsToFlows(OutputUnits);
                AddForkRule(rule);
            }

            // Runs only after the default rule is added, so the inherited initialization works
            // with that rule already in place.
            base.Init();
        }

        /// <summary>
        /// Public view of the base fork rule list; the getter returns the same list object the base
        /// class holds.
        /// </summary>
        public ProcessList<Rule> ForkRules
        {
            get
            {
                return base.ForkRules;
            }
        }

        public ProcessList<Rule> JoinRules
        {
            get
            {
                return base.JoinRules;
            }
        }
    }
}
