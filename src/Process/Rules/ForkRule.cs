/*
 * Describes a parallel split. ForkRule holds a mode string and a list of ForkFlow entries, each
 * pointing at one target Unit with a Must flag, and UnitsToFlows turns a unit list into such
 * entries.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Rules
{
    public class ForkFlow : ValueChangedNotifier
    {
        public Unit Unit { get; set; }

        [ProcessNotNullOrEmptyValidator(false)]
        public string UnitID
        {
            // Null when no Unit is set, which the not-null-or-empty validator on this property
            // reports.
            get { return Unit==null ? null : Unit.Code; }
        }

        private bool _must = true;

        public bool Must
        {
            get { return _must; }
            set { _must = value; }
        }
    }

    /// <summary>
    /// 并发分支的规则定义
    /// </summary>
    public class ForkRule : Rule
    {
        private string _mode;
        private ProcessList<ForkFlow> _flows = new ProcessList<ForkFlow>();

        /// <summary>
        /// 构造规则
        /// </summary>
        public ForkRule()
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
        public ProcessList<ForkFlow> Flows
        {
            get { return _flows; }
        }

        public void UnitsToFlows(List<Unit> units)
        {
            // Appends to any flows already present without checking for duplicates; a null list
            // throws.
            for (int i = 0; i < units.Count; i++)
            {
                ForkFlow flow = new ForkFlow();
                flow.Unit = units[i];
                // Set explicitly to true, which matches the ForkFlow default.
                flow.Must = true;

                _flows.Add(flow);
            }
        }
    }
}
