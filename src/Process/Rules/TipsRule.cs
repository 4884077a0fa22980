/*
 * User rule with a CreateTask flag that defaults to true, and a Mode property that returns the
 * same Tips expression held by BaseUserRule.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Rules
{
    public class TipsRule : BaseUserRule
    {
        private bool _createTask = true;

        public Expression Mode
        {
            get { return Tips; }
        }

        

        public bool CreateTask
        {
            get { return _createTask; }
            set { _createTask = value; }
        }
    }
}
