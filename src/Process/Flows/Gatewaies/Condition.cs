/*
 * A two-way gateway that holds a Condition, starting as the expression "true", and two chosen
 * target units, TrueUnit and FalseUnit. TrueUnitID and FalseUnitID expose a target's code only
 * while that target is still among the output units. A missing or detached target therefore
 * reaches the validators as null. The output list's validator ties it to a length of 2.
 */
using System;
using System.Collections.Generic;

using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Common.Actions;

using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Gatewaies
{
    /// <summary>
    /// 数据条件复合，先真完全判断
    /// </summary>
    public class ConditionGateway : Gateway
    {
        private Unit _trueUnit;
        private Unit _falseUnit;
        /// <summary>
        /// Registered as the Condition field in the constructor. The property has no setter, so the
        /// object is edited in place.
        /// </summary>
        private Condition _condition = new Condition("true");

        public ConditionGateway()
            : base()
        {
            OnProcessObjectFieldChanged(null, this._condition, "Condition");
        } 

        /// <summary>
        /// 分支条件
        /// </summary>
        [ProcessObjectValidator("", false)]
        public Condition Condition
        {
            get { return this._condition; }
        }

        public Unit TrueUnit
        {
            get { return this._trueUnit; }
            set { this._trueUnit = value; }
        }

        public Unit FalseUnit
        {
            get { return this._falseUnit; }
            set { this._falseUnit = value; }
        }

        [SameValueOrNotValidator("TrueUnitID", "FalseUnitID", SameValueType.NotSame, false, true)]
        [ProcessNotNullOrEmptyValidator(false)]
        public string TrueUnitID
        {
            get
            {
                // Null when no target is set or it is no longer in OutputUnits. For example, a
                // TrueUnit removed from the outputs yields null even though the field still holds
                // it.
                if (this.TrueUnit == null
                    || !this.OutputUnits.Contains(this.TrueUnit))
                {
                    return null;
                }
                return this.TrueUnit.Code;
            }
        }

        [ProcessNotNullOrEmptyValidator(false)]
        public string FalseUnitID
        {
            get
            {
                if (this.FalseUnit == null
                    || !this.OutputUnits.Contains(this.FalseUnit))
                {
                    return null;
                }
                return this.FalseUnit.Code;
            }
        }

        [ProcessListMustLengthRangValidator(MustLengthType.OutputFlow, 2, false)]
        public new List<Unit> OutputUnits
        {
            get
            {
                return base.OutputUnits;
            }
        }
    }
}
