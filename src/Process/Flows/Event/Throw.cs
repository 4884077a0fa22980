/*
 * A throw event node whose Signal object lives on a private ThrowSignalHandler. Init runs the base
 * initialization and then registers that handler for the "init"/"after" point.
 */
using System.Collections.Generic;

using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Common.Actions;

using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Events
{
    /// <summary>
    /// Throw事件，node节点
    /// </summary>
    public class ThrowEvent : EventUnit
    {
        // 部分系统提供了等比如离开事件，转交事件，退回事件、通知提示事件的支持
        private ThrowSignalHandler _handler = new ThrowSignalHandler();

        public ThrowEvent()
            : base()
        {
            // Reports the handler as the initial value of the Handler field, with null as the
            // previous value.
            OnProcessObjectFieldChanged(null, this._handler, "Handler");
        }

        [ProcessNotNullOrEmptyValidator(false)]
        [ObjectProcessValidator("Name", typeof(ProcessNotNullOrEmptyValidator))]
        [ProcessObjectValidator("", false)]
        public new Signal Signal
        {
            get
            {
                // Read-only: callers change the signal through the returned object's Name and
                // Value, not by replacing the object.
                return this._handler.Signal; 
            }
        }

        /// <summary>
        /// 初始化，添加delegate
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Added after base.Init(), so the base setup runs first.
            this.AddInternalListener("init", "after", this._handler);
        }

        public new List<Unit> OutputUnits
        {
            get
            {
                return base.OutputUnits;
            }
        }
    }
}
