/*
 * Describes a parallel merge. JoinRule holds a mode string, a CancelParallel flag and a list of
 * JoinFlow entries, each naming an incoming Unit with Must and Controller flags. UnitsToFlows
 * builds the entries from units, and the validators on Flows and UnitID require a non-empty list
 * and a unit on each entry.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Rules
{
    public class JoinFlow : ValueChangedNotifier
    {
        public Unit Unit { get; set; }

        [ProcessNotNullOrEmptyValidator(false)]
        public string UnitID
        {
            get { return Unit==null ? null : Unit.Code; }
        }

        private bool _must = true;
        public bool Must
        {
            get { return _must; }
            set { _must = value; }
        }

        /// <summary>
        /// Defaults to false, and UnitsToFlows leaves it false, so a controller entry has to be
        /// marked afterwards.
        /// </summary>
        private bool _controller = false;
        public bool Controller 
        {
            get { return _controller; }
            set { _controller = value; }
        }
    }

    /// <summary>
    /// 并发汇聚的规则定义
    /// </summary>
    public class JoinRule : Rule
    {
        private string _mode;
        private bool _cancelParallel = false;
        private ProcessList<JoinFlow> _flows = new ProcessList<JoinFlow>();

        /// <summary>
        /// 构造规则
        /// </summary>
        public JoinRule()
        {
            OnProcessObjectFieldChanged(null, _flows, "Flows");
        }

        public string Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// 获取子流程
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
        [ProcessListValidator(false)]
        public ProcessList<JoinFlow> Flows
        {
            get { return _flows; }
        }

        public bool CancelParallel
        {
            get { return _cancelParallel; }
            set { _cancelParallel = value; }
        }

        public void UnitsToFlows(List<Unit> units)
        {
            // Adds one entry per unit in list order after any existing entries; a units.Count of
            // zero adds nothing.
            for (int i = 0; i < units.Count;i++)
            {
                JoinFlow flow = new JoinFlow();
                flow.Unit = units[i];
                flow.Must = true;

                _flows.Add(flow);
            }
        }
    }
}
