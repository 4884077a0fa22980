/*
 * A catch event node that keeps its signal name on a private CatchSignalHandler and reads and
 * writes it through the Signal property. Init runs the base initialization first and then
 * registers that handler for the "init"/"after" point.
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
    /// Catch事件，node节点
    /// </summary>
    public class CatchEvent : EventUnit
    {
        /// <summary>
        /// Created with the event, so the handler exists before any Signal access. The constructor
        /// reports it as the Handler field, with null as the prior value.
        /// </summary>
        private CatchSignalHandler _handler = new CatchSignalHandler();

        public CatchEvent()
            : base()
        {
            OnProcessObjectFieldChanged(null, this._handler, "Handler");
        }

        [ProcessSingnalNotInListValidator(false)]
        [SameNullOrNotNullValidator("InputTransitions", "Signal", SameNullOrNotNullType.Mutex, SameNullOrNotNullThen.FormerPropertyNullThen, true)]
        public string Signal
        {
            get
            {
                return this._handler.Signal;
            }
            set
            {
                this._handler.Signal = value;
            }
        }

        /// <summary>
        /// 初始化，添加delegate
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Added after base.Init(), so the base setup completes before this handler is
            // attached.
            this.AddInternalListener("init", "after", this._handler);
        }

        public new List<Unit> InputUnits
        {
            get
            {
                return base.InputUnits;
            }
        }
    }
}
