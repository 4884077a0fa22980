/*
 * Task unit with an Async flag that implements ISkipSupport and IMultiInstanceSupport by returning
 * its inherited Skip and MultiInstance members unchanged.
 */
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Tasks
{
    public class TaskUnit : Unit, ISkipSupport, IMultiInstanceSupport
    {
        private bool _async;

        public bool Async
        {
            get { return _async; }
            set { _async = value; }
        }

        public string GetSkip()
        {
            return Skip;
        }

        public MultiInstance GetMultiInstance()
        {
            return MultiInstance;
        }
    }
}
