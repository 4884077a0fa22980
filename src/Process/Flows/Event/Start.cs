/*
 * A start event: a catch event with no incoming flows. Its Signal passes straight through to
 * CatchEvent.Signal, which keeps the value on the catch handler.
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
    /// Start事件，node节点
    /// 注意：如果使用SubmitProcess或AgreeProcess来启动的流程，StartEvent只能有一个
    ///       使用CreateProcess或AssignProcess来启动的流程，StartEvent可以有多个 
    /// </summary>
    public class StartEvent : CatchEvent
    {
        // 由于StartEvent整合了CreateProcess与AssignProcess，使用Submit与Agree启动流程时
        // 支持StartEvent
        // StartEvent也支持SubmitProcess与AgreeProcess以及外部API.AdvaceProcess与API.SubmitProcess的直接调用

        [ProcessListMustLengthRangValidator(MustLengthType.InputFlow, 0, false)]
        public new List<Unit> InputUnits
        {
            get
            {
                // The validator argument 0 sets the required input-flow length to zero. The list
                // itself comes from the base.
                return base.InputUnits;
            }
        }

        [ProcessSingnalNotInListValidator(false)]
        public new string Signal
        {
            get
            {
                // Redeclared with only the not-in-list validator attribute, without the
                // null-or-not-null pairing attached to CatchEvent.Signal.
                return base.Signal;
            }
            set
            {
                base.Signal = value;
            }
        }
    }
}
