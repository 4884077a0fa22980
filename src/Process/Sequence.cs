/*
 * SequenceFlow is a Transition that carries a routing condition and an integer priority.
 */
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process
{
    public class SequenceFlow : Transition
    {
        private int _priority;
        
        /// <summary>
        /// Defaults to the expression "true", so a new flow has no restricting condition.
        /// </summary>
        private Common.Condition _condition = new Common.Condition("true");

        public SequenceFlow()
        {
            // The condition object has no setter, so it stays the same object for the flow's
            // lifetime and only its content can change.
            OnProcessObjectFieldChanged(null, _condition, "Condition");
        }

        [ProcessObjectValidator("", false)]
        public Common.Condition Condition
        {
            get { return _condition; }
        }

        /// <summary>
        /// 转移优先级, 目前仅当输出转移中有多于 1 个的转移满足环节路由条件，且环节路由类型为排他路由
        /// </summary>
        public int Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                _priority = value;
            }
        }
    }
}
