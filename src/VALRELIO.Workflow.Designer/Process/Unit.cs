/*
 * A flow node that links to other units through transitions and keeps three views of each side:
 * every transition, only the sequence flows, and the units at the far end of those flows. Adding
 * or removing a sequence flow also updates the opposite unit list on the unit at the other end.
 * Breadth-first backward and forward walks build on these lists, and TryGetForkUnit uses the
 * backward walk to find the nearest unit reached from every input. Init registers the standard
 * listeners and trigger listeners through virtual hooks that subtypes extend.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process
{
    /// <summary>
    /// 有序节点（活动节点、岔路节点、子流程节点）
    /// </summary>
    public class Unit :Node
    {
       #region 构造 

        /// <summary>
        /// 构造函数
        /// </summary>
        public Unit()
        {
            // The multi-instance object is reported with a null old value; the list fields are not
            // reported.
            this.OnProcessObjectFieldChanged(null, this._multiInstance, "MultiInstance");
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 增加输入转换
        /// </summary>
        /// <param name="transition"></param>
        public void AddInputTransition(Transition transition)
        {
            // Every transition is recorded, but only sequence flows update the flow and unit
            // lists.
            this._inputTransitions.Add(transition);

            if (transition is SequenceFlow)
            {
                SequenceFlow transitionFlow = (SequenceFlow)transition;

                this._inputFlows.Add(transitionFlow);

                // A flow with no source is still kept in _inputFlows; only the unit links are
                // skipped.
                if (transitionFlow.Source == null)
                {
                    return;
                }

                // This list is appended without a duplicate check, while the source's _outputUnits
                // is guarded by Contains. Two flows from the same source therefore list it twice
                // here but add this unit only once there.
                this._inputUnits.Add(transitionFlow.Source);

                if (!transitionFlow.Source._outputUnits.Contains(this))
                {
                    transitionFlow.Source._outputUnits.Add(this);
                }
            }
        }

        /// <summary>
        /// 移除输入转换
        /// </summary>
        /// <param name="transition"></param>
        public void RemoveInputTransition(Transition transition)
        {
            // Unknown transitions are ignored, so removing the same transition twice does nothing
            // the second time.
            if (!this._inputTransitions.Contains(transition))
            {
                return;
            }
            
            this._inputTransitions.Remove(transition);

            if (transition is SequenceFlow)
            {
                SequenceFlow transitionFlow = (SequenceFlow)transition;

                this._inputFlows.Remove(transitionFlow);

                if (transitionFlow.Source == null)
                {
                    return;
                }

                // List.Remove drops only the first matching entry, so a source recorded twice
                // stays listed once.
                this._inputUnits.Remove(transitionFlow.Source);

                if (transitionFlow.Source._outputUnits.Contains(this))
                {
                    transitionFlow.Source._outputUnits.Remove(this);
                }
            }
        }


        /// <summary>
        /// 输入转换列表
        /// </summary>
        public List<Transition> InputTransitions
        {
            get
            {
                return this._inputTransitions;
            }
        }

        /// <summary>
        /// 增加输出转换
        /// </summary>
        /// <param name="transition"></param>
        public void AddOutputTransition(Transition transition)
        {
            // Mirror image of AddInputTransition: the target is appended here without a check, and
            // this unit is added to the target's _inputUnits only when missing. A flow without a
            // target still stays in _outputFlows.
            this._outputTransitions.Add(transition);

            if (transition is SequenceFlow)
            {
                SequenceFlow transitionFlow = (SequenceFlow)transition;

                this._outputFlows.Add(transitionFlow);

                if (transitionFlow.Target == null)
                {
                    return;
                }

                this._outputUnits.Add(transitionFlow.Target);

                if (!transitionFlow.Target._inputUnits.Contains(this))
                {
                    transitionFlow.Target._inputUnits.Add(this);
                }
            }
        }

        /// <summary>
        /// 移除输出转换
        /// </summary>
        /// <param name="transition"></param>
        public void RemoveOutputTransition(Transition transition)
        {
            if (!this._outputTransitions.Contains(transition))
            {
                return;
            }

            // Same steps as RemoveInputTransition, with Target in place of Source.
            this._outputTransitions.Remove(transition);

            if (transition is SequenceFlow)
            {
                SequenceFlow transitionFlow = (SequenceFlow)transition;

                this._outputFlows.Remove(transitionFlow);

                if (transitionFlow.Target == null)
                {
                    return;
                }

                this._outputUnits.Remove(transitionFlow.Target);

                if (transitionFlow.Target._inputUnits.Contains(this))
                {
                    transitionFlow.Target._inputUnits.Remove(this);
                }
            }
        }

        /// <summary>
        /// 输出转换列表
        /// </summary>
        public List<Transition> OutputTransitions
        {
            get
            {
                return this._outputTransitions;
            }
        }

        /// <summary>
        /// 输入流顺序列表
        /// </summary>
        [ProcessListUnitRepeatValidator(true,false)]
        public List<SequenceFlow> InputFlows
        {
            get
            {
                return this._inputFlows;
            }
        }

        /// <summary>
        /// 入节点列表
        /// </summary>
        [ProcessListMustLengthRangValidator(MustLengthType.InputFlow,1,Int32.MaxValue,false)]
        public List<Unit> InputUnits
        {
            get
            {
                // The returned list is the internal one, so editing it directly skips the mirror
                // updates that the Add and Remove transition methods make on the unit at the other
                // end.
                return this._inputUnits;
            }
        }

        /// <summary>
        /// 输出流顺序列表
        /// </summary>
        [ProcessListUnitRepeatValidator(false, false)]
        public List<SequenceFlow> OutputFlows
        {
            get
            {
                return this._outputFlows;
            }
        }

        /// <summary>
        /// 出节点列表
        /// </summary>
        [ProcessListMustLengthRangValidator(MustLengthType.OutputFlow, 1, Int32.MaxValue, false)]
        public List<Unit> OutputUnits
        {
            get
            {
                return this._outputUnits;
            }
        }

        /// <summary>
        /// 尝试获得来自源节点的输入流
        /// </summary>
        /// <param name="from">源节点</param>
        /// <returns></returns>
        public SequenceFlow TryGetInputFlowByFromUnit(Unit from)
        {
            // A linear scan that returns the first flow whose Source is from; a null argument
            // matches a flow with no source.
            for (int i = 0; i < this._inputFlows.Count; i++)
            {
                SequenceFlow flow = this._inputFlows[i];

                if (flow.Source == from)
                {
                    return flow;
                }
            }

            return null;
        }

        /// <summary>
        /// 获得来自源节点的输入流
        /// </summary>
        /// <param name="from">源节点</param>
        /// <returns></returns>
        public SequenceFlow GetInputFlowByFromUnit(Unit from)
        {
            SequenceFlow flow = TryGetInputFlowByFromUnit(from);

            if (flow == null)
            {
                // Raised with this unit's name and the requested source's name when no input flow
                // comes from that source.
                throw new VALRELIOProcessException("000003$NOT_FOUND_INPUT", this.Name, from.Name);
            }

            return flow;
        }

        /// <summary>
        /// 尝试获得通往目标节点的输出流
        /// </summary>
        /// <param name="to">目标节点</param>
        /// <returns></returns>
        public SequenceFlow TryGetOutputFlowByToUnit(Unit to)
        {
            for (int i = 0; i < this._outputFlows.Count; i++)
            {
                SequenceFlow flow = this._outputFlows[i];

                // Same scan over the output flows, comparing Target instead of Source.
                if (flow.Target == to)
                {
                    return flow;
                }
            }

            return null;
        }

        /// <summary>
        /// 获得通往目标节点的输出流
        /// </summary>
        /// <param name="to">目标节点</param>
        /// <returns></returns>
        public SequenceFlow GetOuputFlowByToUnit(Unit to)
        {
            SequenceFlow flow = TryGetOutputFlowByToUnit(to);

            if (flow == null)
            {
                throw new VALRELIOProcessException("000004$NOT_FOUND_OUTPUT", this.Name, to.Name);
            }

            return flow;
        }

        /// <summary>
        /// 得到流程先经过的节点集:A->B->C,SourceActivity=A,StopActivity=B,FlowActivities=A,B时,返回A->B的节点列表
        /// </summary>
        /// <param name="units"></param>
        /// <param name="stop"></param>
        /// <param name="passedUnits"></param>
        private void DoGetPassedUnits(List<Unit> units, Unit stop, List<Unit> passedUnits, bool includeUnit = false)
        {
            // Walks InputUnits backward one level per call. Each unit in units is expanded, new
            // predecessors are appended to passedUnits, and those other than stop form the next
            // level. The Contains check visits each unit once and ends the walk on cycles. For
            // A->B->C called on C with stop A, the levels are [C] and [B], and the result is [B,
            // A], or [C, B, A] when includeUnit is true. With a null stop, every ancestor is
            // collected.
            List<Unit> subUnits = new List<Unit>();

            for (int i = 0; i < units.Count; i++)
            {
                Unit unit = units[i];

                if (includeUnit)
                {
                    // includeUnit takes effect only on the first level, because the recursive call
                    // omits it and the default is false.
                    passedUnits.Add(unit);
                }

                for (int j = 0; j < unit.InputUnits.Count; j++)
                {
                    Unit value = unit.InputUnits[j];

                    if (passedUnits.Contains(value))
                    {
                        continue;
                    }

                    passedUnits.Add(value);

                    // The stop unit is recorded but not expanded, so units behind it are reached
                    // only along other paths.
                    if (value == stop)
                    {
                        continue;
                    }

                    subUnits.Add(value);
                }
            }

            if (subUnits.Count == 0)
            {
                return;
            }

            DoGetPassedUnits(subUnits, stop, passedUnits);
        }

        /// <summary>
        /// 当前节点到结束节点之前所经过的节点列表
        /// </summary>
        /// <param name="stop">结束节点</param>
        /// <param name="passedUnits">结果列表</param>        
        public void GetPassedUnits(Unit stop, List<Unit> passedUnits, bool includeUnit = false)
        {
            List<Unit> units = new List<Unit>();
            // passedUnits is appended to, not cleared, so units already in it count as visited and
            // the walk does not pass through them.
            units.Add(this);

            DoGetPassedUnits(units, stop, passedUnits, includeUnit);
        }

        /// <summary>
        /// 得到流程先经过的节点集:A->B,A->C->B,SourceActivity=A,StopActivity=B,FlowActivities=A时,返回A->B,A->C的节点列表
        /// </summary>
        /// <param name="units"></param>
        /// <param name="stop"></param>
        /// <param name="followUnits"></param>
        private void DoGetFollowUnits(List<Unit> units, Unit stop, List<Unit> followUnits, bool includeUnit = false)
        {
            // Forward counterpart of DoGetPassedUnits over OutputUnits: for A->B->C called on A
            // with stop C, the result is [B, C], or [A, B, C] when includeUnit is true.
            List<Unit> subUnits = new List<Unit>();
            Unit unit;
            Unit output;

            for (int i = 0; i < units.Count; i++)
            {
                unit = units[i];

                if (includeUnit)
                {
                    followUnits.Add(unit);
                }

                for (int j = 0; j < unit.OutputUnits.Count; j++)
                {
                    output = unit.OutputUnits[j];

                    if (followUnits.Contains(output))
                    {
                        continue;
                    }

                    followUnits.Add(output);

                    if (output == stop)
                    {
                        continue;
                    }

                    subUnits.Add(output);
                }
            }

            if (subUnits.Count == 0)
            {
                return;
            }

            DoGetFollowUnits(subUnits, stop, followUnits);
        }

        /// <summary>
        /// 当前节点之后所经过的所有节点列表
        /// </summary>
        /// <param name="stop">结束节点</param>
        /// <param name="followUnits">结果列表</param>        
        public void GetFollowUnits(Unit stop, List<Unit> followUnits, bool includeUnit = false)
        {
            List<Unit> units = new List<Unit>();
            // As with GetPassedUnits, followUnits is appended to, and its existing entries act as
            // already visited.
            units.Add(this);

            DoGetFollowUnits(units, stop, followUnits, includeUnit);
        }

        /// <summary>
        /// 尝试获得分支汇聚节点
        /// </summary>
        /// <param name="passedUnits">从起始节点到结束节点之后间经过的节点列表</param>
        /// <returns></returns>
        public Unit TryGetForkUnit(List<Unit> passedUnits  = null)
        {
            // A unit without inputs has no fork to find. With a single input, that input sits at
            // index 0 of the only list, so the input itself is returned.
            if (this._inputUnits.Count == 0)
            {
                return null;
            }

            List<List<Unit>> listAllPassedUnits = new List<List<Unit>>();
            Unit inputUnit;
            List<Unit> inputPassedUnits;

            for (int i = 0; i < this.InputUnits.Count; i++)
            {
                inputUnit = this.InputUnits[i];
                inputPassedUnits = new List<Unit>();
                // Each list holds the input unit first and then its ancestors in breadth-first
                // order, so nearer units come earlier.
                inputUnit.GetPassedUnits(null, inputPassedUnits, true);

                listAllPassedUnits.Add(inputPassedUnits);
            }

            // Candidates are tried in the order of the first input's list. Example: for a diamond
            // A->B->D and A->C->D called on D, the lists are [B, A] and [C, A]. B is missing from
            // the second list and is rejected. A is then found at index 1 in both lists, B and C
            // are added to passedUnits, and A is returned.
            List<Unit> endUnits = listAllPassedUnits[0];
            Unit endUnit;
            bool isFirst;

            for (int i = 0; i < endUnits.Count; i++)
            {
                isFirst = true;
                endUnit = endUnits[i];
                // Remembers the length before this candidate so that its partial additions can be
                // undone if it fails.
                int passedCount = passedUnits != null ? passedUnits.Count : 0;

                for (int j = 0; j < listAllPassedUnits.Count; j++)
                {
                    int endIndex = listAllPassedUnits[j].IndexOf(endUnit);

                    if (endIndex == -1)
                    {
                        isFirst = false;
                        break;
                    }

                    for (int k = 0; k < endIndex; k++)
                    {
                        if (passedUnits != null)
                        {
                            // The entries before the candidate in each list are appended, so a
                            // unit that appears in several lists is appended once per list.
                            passedUnits.Add(listAllPassedUnits[j][k]);
                        }
                    }
                }

                if (isFirst)
                {
                    return endUnit;
                }

                if (passedUnits != null)
                {
                    // Rolls passedUnits back to where it stood before this candidate, keeping any
                    // entries the caller passed in.
                    passedUnits.RemoveRange(passedCount, passedUnits.Count - passedCount);
                }
            }

            // No unit appears in the ancestry of every input.
            return null;
        }

        /// <summary>
        /// 获得岔路汇聚节点
        /// </summary>
        /// <param name="passedUnits">从起始节点到结束节点之后间经过的节点列表</param>
        /// <returns></returns>        
        public Unit GetForkUnit(List<Unit> passedUnits = null)
        {
            Unit unit = TryGetForkUnit(passedUnits);

            if (unit == null)
            {
                // Raised with this unit's name when no common unit is found, including when the
                // unit has no inputs.
                throw new VALRELIOProcessException("000005$NOT_FOUND_FORK", this.Name);
            }

            return unit;
        }

        #endregion

        #region 监听器

        //对于任务类节点，其子类应当重载以下START开始方法

        /// <summary>
        /// 开始监听器,用于增加监听器
        /// </summary>
        protected virtual void DoStartListener()
        {
            // Two separate handlers are registered for the start event, one before and one after;
            // a subtype that overrides this without calling base registers neither.
            this.AddInternalListener("start", "before", new UnitStartHandler());
            this.AddInternalListener("start", "after", new UnitStartHandler2());
        }

        /// <summary>
        /// 初始化监听器
        /// </summary>
        protected virtual void DoInitListener()
        {
            this.AddInternalListener("init", "after", new UnitInitHandler());
        }

        /// <summary>
        /// 完成监听器
        /// </summary>
        protected virtual void DoCompleteListener()
        {
            this.AddInternalListener("complete", "before", new UnitCompleteHandler());
            this.AddInternalListener("complete", "after", new UnitComplete2Handler());
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            // Registration order is: start; init with UnitInitHandler, then SkipHandler, then
            // MultiInstanceHandler; complete; change; prophet; and finally triggers. Subtype
            // overrides of DoCompleteListener that call base first add their handlers after the
            // Unit ones. Subtypes that add listeners after base.Init come after all of these.
            base.Init();

            this.DoStartListener();
            this.DoInitListener();
            this.AddInternalListener("init", "after", new SkipHandler());
            this.AddInternalListener("init", "after", new MultiInstanceHandler());          
            this.DoCompleteListener();
            this.AddInternalListener("change", "after", new ChangeHandler());
            this.AddInternalListener("prophet", "after", new ProphetHandler());

            for (int i = 0; i < this.Triggers.Count; i++)
            {
                Trigger trigger = Triggers[i];

                // Only triggers with at least one rule get a listener, on an event named from the
                // action plus "Trigger"; an action of "complete" gives "completeTrigger".
                if (trigger.TriggerRules.Count > 0)
                {
                    this.AddInternalListener(trigger.Action + "Trigger", "after", trigger.TriggerRuleHandler);
                }
            }

        }
              

        #endregion

        #region 公共属性

        /// <summary>
        /// 多实例处理器
        /// </summary>
        [ProcessObjectValidator("", false)]
        public MultiInstance MultiInstance
        {
            get
            {
                // Created with the unit and never replaced, since there is no setter; it is
                // configured through its own properties.
                return this._multiInstance;
            }
        }

        /// <summary>
        /// 跳过规则
        /// </summary>
        public string Skip
        {
            get
            {
                return this._skip;
            }
            set
            {
                this._skip = value;
            }
        }

        #endregion

        public override void GetCatchers(string name, List<Node> nodes)
        {
            // After the base results, this adds direct successors over any transition kind that
            // are catch events whose Signal equals name; units further along are not examined.
            base.GetCatchers(name, nodes);

            foreach (var item in OutputTransitions)
            {
                Unit unit = item.Target;

                if (unit is CatchEvent && name.Equals((unit as CatchEvent).Signal))
                {
                    nodes.Add(unit);
                }
            }
        }

        /// <summary>
        /// 获得输出流节点
        /// </summary>
        /// <returns></returns>
        public List<Node> GetOutputFlowNodes()
        {
            // Copies the output flows into a new list typed as Node, so changes to the result do
            // not alter OutputFlows.
            List<Node> ret = new List<Node>();

            for (int i = 0; i < this.OutputFlows.Count; i++)
            {
                ret.Add(this.OutputFlows[i]);
            }

            return ret;
        }

        #region 私有属性       

        /// <summary>
        /// 跳过规则
        /// </summary>
        private string _skip;

        /// <summary>
        /// 输入转换列表
        /// </summary>
        private List<Transition> _inputTransitions = new List<Transition>();

        /// <summary>
        /// 输出转换列表
        /// </summary>
        private List<Transition> _outputTransitions = new List<Transition>();

        /// <summary>
        /// 输入流列表
        /// </summary>
        private List<SequenceFlow> _inputFlows = new List<SequenceFlow>();

        /// <summary>
        /// 输出流列表
        /// </summary>
        private List<SequenceFlow> _outputFlows = new List<SequenceFlow>();

        /// <summary>
        /// 输入节点列表
        /// </summary>
        private List<Unit> _inputUnits = new List<Unit>();

        /// <summary>
        /// 输出节点列表
        /// </summary>
        private List<Unit> _outputUnits = new List<Unit>();

        /// <summary>
        /// 多实例处理器
        /// </summary>
        private MultiInstance _multiInstance = new MultiInstance();

        #endregion        
    }
}
