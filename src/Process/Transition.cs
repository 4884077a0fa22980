using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process
{
	/// <summary>
	/// Transitions represent flow of control, that is, a path along which control can flow from one activity to another, In addition, a transition object holds the information concerning the associated condition and loop control of the flow of control and may optionally specify a restriction on the transition for a specified role(actor).
    /// 转移表示流程控制，也就是控制的从一个活动到另外一个活动的流程方向和路径，除此之外，一个转移对象持有的信息涉及了条件和流程循环控制的属性，也可以声明了在转移中指定的角色对转移的约束。
	/// </summary>
	public class Transition : Node
	{
        private Unit _source;
        private Unit _target;

        /// <summary>
        /// 设置转移的起点对象,更新级联关系
        /// </summary>
        /// <param name="value">环节</param>
        protected virtual void DoSetSource(Unit value)
        {
            // The early return keeps a reassignment of the current source from removing and
            // re-adding the transition.
            if (_source == value) return;

            // Detaches from the old unit before switching, so that unit's output list no longer
            // holds this transition.
            if (_source != null) _source.RemoveOutputTransition(this);

            _source = value;

            // Attaches last, once _source already points at the new unit.
            if (value != null) value.AddOutputTransition(this);
        }

        /// <summary>
        /// 设置转移的起点对象,不更新级联关系
        /// </summary>
        /// <param name="value">环节</param>
        public void SetSourceOnly(Unit value)
        {
            // Bypasses the unit's output list, so the caller must keep the transition and the unit
            // consistent.
            _source = value;
        }

        /// <summary>
        /// 获取或设置转移的起点对象
        /// </summary>
        public Unit Source
        {
            get { return _source; }
            set { DoSetSource(value); }
        }

        /// <summary>
        /// 设置转移的终点对象,不更新级联关系
        /// </summary>
        /// <param name="value">环节</param>
        public void SetTargetOnly(Unit value)
        {
            // Like SetSourceOnly, this leaves the target unit's input list unchanged.
            _target = value;
        }

        /// <summary>
        /// 设置转移的终点对象,更新级联关系
        /// </summary>
        /// <param name="value">环节</param>
        protected virtual void DoSetTarget(Unit value)
        {
            // Same order as DoSetSource: skip when unchanged, detach from the old target, then
            // attach to the new one.
            if (_target == value) return;

            if (_target != null) _target.RemoveInputTransition(this);

            _target = value;
            if (value != null) value.AddInputTransition(this);
        }

        /// <summary>
        /// 获取或设置转移的终点对象
        /// </summary>
        public Unit Target
        {
            get { return _target; }
            set { DoSetTarget(value); }
        }

        [ProcessNotNullOrEmptyValidator(false)]
        [SameValueOrNotValidator("SourceID", "TargetID", SameValueType.NotSame, false, true)]
        public string SourceID
        {
            get { return Source==null?null:Source.Code; }
        }

        [ProcessNotNullOrEmptyValidator(false)]
        public string TargetID
        {
            get { return Target==null?null:Target.Code; }
        }

        public override string GetValidatorNodeFullName()
        {
            string fullName = "";
            // The self check prevents endless recursion when a transition is its own owner. With
            // no owner, the result is an empty string.
            if (Owner != null && !Equals(this, Owner))
            {
                fullName = Owner.GetValidatorNodeFullName();
            }

            // The transition adds nothing of its own and reports only its owner's full name.
            return fullName ;
        }

        /// <summary>
        /// A read-only view of base.Name through a Transition reference.
        /// </summary>
        public string Name
        {
            get
            {
                return base.Name;
            }
        }
	}
}
