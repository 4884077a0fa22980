/*
 * Rule built on BaseUserRule2, with a mode string read through ForDisposal and an advance keyword
 * read through the ThenAdvanceTo* properties. The mode is compared for equality with "disposal".
 * The advance keyword defaults to "prev" and is matched by substring.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Rules
{

    /// <summary>
    /// 传阅任务的规则定义
    /// </summary>
    public class TransRule : BaseUserRule2
    {

        private string _mode;
        private string _thenAdvanceTo = "prev";//传阅任务办毕后推动流程的规则

        /// <summary>
        /// 构造规则
        /// </summary>
        public TransRule()
        {

        }

        public string Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public bool ForDisposal
        {
            get
            {
                if (string.IsNullOrEmpty(_mode)) return false;

                if (_mode.Equals("disposal")) return true;

                return false;
            }

            // Setting false clears the mode to null and discards any other mode value.
            set
            {
                if (value)
                {
                    _mode = "disposal";
                }
                else
                {
                    _mode = null;
                }
            }
        }

        public bool ThenAdvanceToDefault
        {
            get
            {
                // A null or empty keyword counts as default: a ThenAdvanceMode of "" makes
                // ThenAdvanceToDefault true and the Prev and Root reads false.
                if (string.IsNullOrEmpty(_thenAdvanceTo)) return true;

                return _thenAdvanceTo.IndexOf("default") >= 0;
            }
        }

        public bool ThenAdvanceToPrev
        {
            get
            {
                if (string.IsNullOrEmpty(_thenAdvanceTo)) return false;

                // Substring match, so "prev;root" makes both ThenAdvanceToPrev and
                // ThenAdvanceToRoot true.
                return _thenAdvanceTo.IndexOf("prev") >= 0;
            }
        }

        public bool ThenAdvanceToRoot
        {
            get
            {
                if (string.IsNullOrEmpty(_thenAdvanceTo)) return false;

                return _thenAdvanceTo.IndexOf("root") >= 0;
            }
        }


        public string ThenAdvanceMode
        {
            get { return _thenAdvanceTo; }
            set { _thenAdvanceTo = value; }
        }

        /// <summary>
        /// Returns the same list held by BaseUserRule; ExecutorRanges below does the same.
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
