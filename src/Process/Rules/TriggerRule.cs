/*
 * User rule based on BaseUserRule2 with a mode string, a lock flag defaulting to true, and an
 * Approval object reported at construction.
 */
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Process.Rules
{

    /// <summary>
    /// 触发任务规则定义
    /// </summary>
    public class TriggerRule : BaseUserRule2
    {

        /// <summary>
        /// Null by default, so NeedQuery starts false.
        /// </summary>
        private string _mode = null;
        private bool _lock = true;
        private Approval _approval = new Approval();

        /// <summary>
        /// 构造规则
        /// </summary>
        public TriggerRule()
        {
            OnProcessObjectFieldChanged(null, _approval, "Approval");
        }

        public string Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public bool NeedQuery
        {
            get
            {
                // Any non-empty Mode counts as true, not just "query".
                if (string.IsNullOrEmpty(Mode)) return false;

                return true;
            }
            set
            {
                // Setting true writes "query"; setting false clears Mode to null and discards
                // whatever mode was set.
                if (value) 
                {
                    Mode = "query";
                }
                else
                {
                    Mode = null;
                }
            }
        }

        /// <summary>
        ///  是否对目标环节加锁
        /// </summary>
        public bool Lock
        {
            get { return _lock; }
            set { _lock = value; }
        }

        [ProcessObjectValidator("", false)]
        public Approval Approval 
        {
            get { return _approval; }
            set { _approval = value; }
        }
    }

}
