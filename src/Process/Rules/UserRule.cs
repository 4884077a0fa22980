/*
 * Ordinary task rule extending BaseUserRule2 with controller and urger executor lists. Each list
 * is reported at construction, exposed as an expression through Executor.GetListExpression, and
 * filled through AddController or AddUrger. The executor definition is a raw string, ExecutorDef,
 * and ExecutorByLastTime is a boolean view of the value "lt".
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Rules
{
    /// <summary>
    /// 普通任务的规则定义
    /// </summary>
    public class UserRule : BaseUserRule2
    {
        private string _executor;
        private ProcessList<Executor> _controllers = new ProcessList<Executor>();
        private ProcessList<Executor> _urgers = new ProcessList<Executor>();

        /// <summary>
        /// 构造规则
        /// </summary>
        public UserRule()
        {
            OnProcessObjectFieldChanged(null, _controllers, "Controllers");
            OnProcessObjectFieldChanged(null, _urgers, "Urgers");
        }

        public string ControllerExpression
        {
            get
            {
                // Rebuilt from the current controllers on every read.
                return Executor.GetListExpression(_controllers);
            }
        }

        public string UrgerExpression
        {
            get 
            {
                return Executor.GetListExpression(_urgers);
            }
        }

        /// <summary>
        /// 环节管理员规则的定义
        /// </summary>
        [ProcessListValidator(false)]
        public ProcessList<Executor> Controllers
        {
            get { return _controllers; }
        }

        public void AddController(Executor value)
        {
            _controllers.Add(value);
        }

        /// <summary>
        /// 催办人规则的定义
        /// </summary>
        [ProcessListValidator(false)]
        public ProcessList<Executor> Urgers
        {
            get { return _urgers; }
        }

        public void AddUrger(Executor value)
        {
            _urgers.Add(value);
        }

        public bool ExecutorByLastTime 
        {
            get 
            {
                // Only the exact value "lt" reads as true; null, "" and every other ExecutorDef
                // value read as false.
                if (string.IsNullOrEmpty(_executor)) return false;

                return _executor.Equals("lt");
            }
            set 
            {
                // Setting false writes null and discards any other ExecutorDef value as well.
                if (value)
                {
                    _executor = "lt";
                }
                else
                {
                    _executor = null;
                }
            }
        }

        public string ExecutorDef 
        {
            get { return _executor; }
            set { _executor = value; }
        }

        /// <summary>
        /// Returns the base list unchanged; ExecutorRanges below does the same.
        /// </summary>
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
