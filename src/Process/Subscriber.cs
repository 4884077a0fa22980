/*
 * Listener holding a reference string and a ProcessOperation; replacing the operation reports both
 * the old and the new value.
 */
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Operations;

namespace VALRELIO.Workflow.Process
{
    /// <summary>
    /// 连接到环节的监听器
    /// </summary>
    public class Subscriber : Listener
    {
        private string _ref;
        private ProcessOperation _operation;

        public string Ref
        {
            get { return _ref; }
            set { _ref = value; }
        }

        [ProcessObjectValidator("", false)]
        public ProcessOperation Operation
        {
            get { return _operation; }
            set
            {
                // Assigning an equal operation returns early, so no change is reported; otherwise
                // the old value is kept so that OnProcessObjectFieldChanged receives both values.
                if (Equals(value, _operation))
                {
                    return;
                }

                var oldValue = _operation;
                _operation = value;
                OnProcessObjectFieldChanged(oldValue, value, "Operation");
            }
        }
    }
}
