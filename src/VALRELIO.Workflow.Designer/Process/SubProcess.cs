/*
 * A sub-process node that keeps its child nodes in a ProcessRange and forwards node access, code
 * changes and container changes to it. Call and notice rules live on the range, while the advance
 * rule handler belongs to this node and is attached to its complete event. Init adds a default
 * advance rule when none exists, runs Unit.Init, and then initializes the range. AllSignal walks
 * the child nodes, descending into nested sub-processes, and gathers named signals from throw
 * events.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Activities
{
    /// <summary>
    /// 子流转节点
    /// </summary>
    public class SubProcess : Activity, INodeContainer, ITaskRuleSupport, IMultiInstanceSupport, ISkipSupport
    {
        #region 构造

        /// <summary>
        /// 构造函数
        /// </summary>
        public SubProcess()
            : base()
        {
            this.OnProcessObjectFieldChanged(null, this._range, "Range");
        }

        #endregion

        #region INodeContainer

        /// <summary>
        /// 设置容器
        /// </summary>
        /// <param name="value"></param>
        protected override void SetContainer(NodeContainer value)
        {
            // The base runs first, so the node's own container is set before the range is pointed
            // at the same container.
            base.SetContainer(value);

            this.Range.Container = value;
        }

        /// <summary>
        /// 设置代码
        /// </summary>
        /// <param name="value"></param>
        protected override void DoSetCode(string value)
        {
            base.DoSetCode(value);

            // Keeps the range's code equal to this node's code after every change.
            this.Range.Code = value;
        }

        #endregion

        #region 公共属性

        /// <summary>
        /// 子流程范围
        /// </summary>
        [ProcessObjectValidator("", false)]
        public ProcessRange Range
        {
            get
            {
                return this._range;
            }
        }

        /// <summary>
        /// 增加子节点
        /// </summary>
        /// <param name="node"></param>
        public void AddNode(Node node)
        {
            // Adding or removing here changes the range directly; this node keeps no node list of
            // its own.
            this._range.AddNode(node);
        }

        /// <summary>
        /// 移除子节点
        /// </summary>
        /// <param name="node"></param>
        public void RemoveNode(Node node)
        {
            this._range.RemoveNode(node);
        }

        /// <summary>
        /// 子节点集
        /// </summary>
        public ProcessDictionary<string, Node> Nodes
        {
            get
            {
                return this._range.Nodes;
            }
        }

        /// <summary>
        /// 通过ID尝试获取指定类型的子节点
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        /// <param name="includeNodes">是否将子流转下的子流程中的子节点放在查找范围内</param>
        /// <returns></returns>
        public T TryGetNodeByID<T>(string id, bool includeNodes = true) where T : Node
        {
            // Returns whatever the range returns, with includeNodes passed through unchanged.
            return this._range.TryGetNodeByID<T>(id, includeNodes);
        }

        /// <summary>
        /// 通过ID获取指定类型的子节点
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        /// <param name="includeNodes">是否将子流转下的子流程中的子节点放在查找范围内</param>
        /// <returns></returns>
        public T GetNodeByID<T>(string id, bool includeNodes = true) where T : Node
        {
            return this._range.GetNodeByID<T>(id, includeNodes);
        }

        /// <summary>
        /// 获得任务规则处理器
        /// </summary>
        /// <returns></returns>
        public RuleHandler GetTaskRuleHandler()
        {
            // Task rules come from the range's call handler, not from a handler held by this node.
            return this.Range.CallActivityRuleHandler;
        }

        /// <summary>
        /// 派发规则列表
        /// </summary>
        public ProcessList<Rule> CallActivityRules
        {
            get
            {
                return this.Range.CallActivityRules;
            }
        }

        /// <summary>
        /// 通知规则列表
        /// </summary>
        public ProcessList<Rule> NoticeRules
        {
            get
            {
                return this.Range.NoticeRules;
            }
        }

        #endregion

        #region 监听器

        protected override void DoCompleteListener()
        {
            // Only the advance handler is added here, after the Unit complete handlers; no notice
            // handler is registered on this node's complete event.
            base.DoCompleteListener();

            this.AddInternalListener("complete", "before", AdvanceRuleHandler);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            // Because of the count check, repeated Init calls add at most one default rule, and
            // that rule is in place before base.Init wires the advance handler through
            // DoCompleteListener.
            if (this.AdvanceRules.Count == 0)
            {
                AdvanceRule rule = new AdvanceRule();
                rule.Name = "defaultAdvanceRule";

                this.AdvanceRules.Add(rule);
            }

            base.Init();

            // The range is initialized last, after this node's own listeners are registered.
            this.Range.Init();
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 所有信号列表
        /// </summary>
        public List<Signal> AllSignal
        {
            get 
            {
                // Results follow the enumeration order of Nodes.Values, going depth-first into
                // nested sub-processes, and duplicates are kept. Example: child throw events named
                // "s1" and "" plus a later nested sub-process holding a throw event named "s2"
                // give s1 then s2.
                List<Signal> ret = new List<Signal>();

                foreach (Node node in this.Nodes.Values)
                {
                    if (node is ThrowEvent)
                    {
                        ThrowEvent te = node as ThrowEvent;

                        // Signals with a null or empty name are left out, and nodes that are
                        // neither throw events nor sub-processes add nothing.
                        if (!string.IsNullOrEmpty(te.Signal.Name))
                        {
                            ret.Add(te.Signal);
                        }
                    }
                    else if (node is SubProcess)
                    {
                        SubProcess sp = node as SubProcess;

                        List<Signal> list = sp.AllSignal;

                        if (list.Count > 0)
                        {
                            ret.AddRange(list);
                        }
                    }
                }

                return ret;
            }
        }

        #endregion

        #region 公共字段

        public Expression Data
        {
            get
            {
                return _data;
            }
        }

        /// <summary>
        /// 推进处理器
        /// </summary>
        public AdvanceRuleHandler AdvanceRuleHandler
        {
            get
            {
                return _advanceHandler;
            }
        }        

        /// <summary>
        /// 推进规则列表
        /// </summary>
        public ProcessList<Rule> AdvanceRules
        {
            get
            {
                // This is the live list of this node's own advance handler; after Init it holds at
                // least the default rule.
                return this._advanceHandler.Rules;
            }
        }

        /// <summary>
        /// 输出节点列表
        /// </summary>
        public List<Unit> OutputUnits
        {
            get
            {
                // Hides Unit.OutputUnits with a property that returns the same list but carries no
                // length-range validator attribute.
                return base.OutputUnits;
            }
        }  

        #endregion

        #region ISkipSupport 成员

        public string GetSkip()
        {
            // These return the Skip string and the MultiInstance object inherited from Unit, to
            // satisfy ISkipSupport and IMultiInstanceSupport.
            return Skip;
        }

        #endregion

        #region IMultiInstanceSupport 成员

        public MultiInstance GetMultiInstance()
        {
            return MultiInstance;
        }

        #endregion

        #region 私有变量

        /// <summary>
        /// 子流程范围
        /// </summary>
        private ProcessRange _range = new ProcessRange();        

        /// <summary>
        /// 调用节点表达式
        /// </summary>
        private Expression _data = new Expression();

        /// <summary>
        /// 推进处理器
        /// </summary>
        private AdvanceRuleHandler _advanceHandler = new AdvanceRuleHandler();
        #endregion
    }
}
