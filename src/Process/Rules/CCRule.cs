/*
 * User rule whose CreateTask always returns false; its Executors and ExecutorRanges
 * re-declarations return the same lists held by BaseUserRule.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Rules
{
    public class CCRule : BaseUserRule
    {

        public bool CreateTask()
        {
            return false;
        }

        public new ProcessList<Executor> Executors
        {
            get { return base.Executors; }
        }

        public new ProcessList<Executor> ExecutorRanges
        {
            get { return base.ExecutorRanges; }
        }

      
    }
}
