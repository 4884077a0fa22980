/*
 * An end event: a ThrowEvent whose Signal is the object held by the inherited throw handler.
 * DoInitListener registers an EndEventInitHandler at the "init"/"after" point.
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
    /// End事件，node节点
    /// </summary>
    public class EndEvent : ThrowEvent
    {
        // 结束流程，产生end事件之前，由于该节点上没有输出连线节点，即是完成流程
        // 为了GTP的简单性、高效性规则，建议不要使用该配置选项
        private bool _terminatProcess = false;

        public bool TerminatProcess
        {
            get { return this._terminatProcess; }
            set { this._terminatProcess = value; }
        }

        /// <summary>
        /// The validator argument 0 sets the required output-flow length to zero. The list itself
        /// comes from the base.
        /// </summary>
        [ProcessListMustLengthRangValidator(MustLengthType.OutputFlow, 0, false)]
        public new List<Unit> OutputUnits
        {
            get
            {
                return base.OutputUnits;
            }
        }

        /// <summary>
        /// 流程完结后需要向外输出的信标
        /// 如果嵌套流程，将向上一级流程输出
        /// </summary>
        [ProcessObjectValidator("", false)]
        public new Signal Signal
        {
            get
            {
                // Returns ThrowEvent.Signal, which is the handler's signal object. The
                // redeclaration adds the object validator to it.
                return base.Signal;
            }
        }

        protected override void DoInitListener()
        {
            // A new EndEventInitHandler instance is created for each call.
            this.AddInternalListener("init", "after", new EndEventInitHandler());
        }
    }
}
