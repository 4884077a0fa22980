/*
 * A call activity node that owns three rule handlers (call, advance and notice) and two
 * expressions, one for the called element and one for data. The constructor reports the three
 * handlers and the called-element expression through OnProcessObjectFieldChanged. The rule list
 * properties return each handler's own Rules list, so adding to them changes that handler. Init
 * makes sure there is at least one advance rule and then runs Unit.Init, which calls
 * DoCompleteListener; there this class attaches the advance handler before completion and the
 * notice handler after it.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Activities
{
    /// <summary>
    /// 派发节点
    /// </summary>
    public class CallActivity : Activity, ITaskRuleSupport,IMultiInstanceSupport,ISkipSupport
    {
        #region 构造与析构

        /// <summary>
        /// 构造函数
        /// </summary>
        public CallActivity()
            : base()
        {         
            // Each object created by a field initializer is reported with a null old value under
            // the name of its public property.
            this.OnProcessObjectFieldChanged(null, _callHandler, "CallHandler");
            this.OnProcessObjectFieldChanged(null, _advanceHandler, "AdvanceHandler");
            this.OnProcessObjectFieldChanged(null, _noticeHandler, "NoticeHandler");
            this.OnProcessObjectFieldChanged(null, _calledElement, "CalledElement");            
        }       

        #endregion

        #region 公共属性

        /// <summary>
        /// 派发处理器
        /// </summary>
        [ProcessObjectValidator("",false)]
        public CallActivityRuleHandler CallActivityRuleHandler
        {
            get
            {
                return _callHandler;
            }
        }

        /// <summary>
        /// 获得任务规则处理器
        /// </summary>
        /// <returns></returns>
        public RuleHandler GetTaskRuleHandler()
        {
            // The call handler serves as the task rule handler for this node; the advance and
            // notice handlers are reached only through their own properties.
            return this._callHandler;
        }

        /// <summary>
        /// 派发规则列表
        /// </summary>
        public ProcessList<Rule> CallActivityRules
        {
            get
            {
                // Returns the handler's own list rather than a copy, so edits apply directly to
                // the call handler's rules.
                return this._callHandler.Rules;
            }
        }

        /// <summary>
        /// 推进处理器
        /// </summary>
        [ProcessObjectValidator("",false)]        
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
                return this._advanceHandler.Rules;
            }
        }       

        /// <summary>
        /// 通知处理器
        /// </summary>
        [ProcessObjectValidator("", false)]
        public NoticeRuleHandler NoticeRuleHandler
        {
            get
            {
                return _noticeHandler;
            }
        }

        /// <summary>
        /// 通知规则列表
        /// </summary>
        public ProcessList<Rule> NoticeRules
        {
            get
            {
                return this._noticeHandler.Rules;
            }
        }        

        /// <summary>
        /// 调用节点表达式
        /// </summary>
        [ProcessObjectValidator("", false)]
        [ProcessNotNullOrEmptyValidator(false)]
        public Expression CalledElement
        {
            get
            {
                return this._calledElement;
            }
        }

        public Expression Data
        {
            get
            {
                return _data;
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

        #region 监听器

        protected override void DoCompleteListener()
        {          
            // The base registrations come first, so the Unit complete handlers are added before
            // the advance handler on "complete"/"before" and before the notice handler on
            // "complete"/"after".
            base.DoCompleteListener();

            this.AddInternalListener("complete", "before", AdvanceRuleHandler);            
            this.AddInternalListener("complete", "after", NoticeRuleHandler);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            // Because of the count check, repeated Init calls add at most one default rule, and a
            // node that already has advance rules gets none.
            if (this.AdvanceRules.Count == 0)
            {
                AdvanceRule rule = new AdvanceRule();
                rule.Name = "defaultAdvanceRule";

                this.AdvanceRules.Add(rule);
            }

            // The default rule is added before base.Init because that call runs
            // DoCompleteListener, which attaches the advance handler to the complete event.
            base.Init();
        }      

        #endregion

        #region ISkipSupport 成员

        public string GetSkip()
        {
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
        /// 派发处理器
        /// </summary>
        private CallActivityRuleHandler _callHandler = new CallActivityRuleHandler();
        
        /// <summary>
        /// 推进处理器
        /// </summary>
        private AdvanceRuleHandler _advanceHandler = new AdvanceRuleHandler();

        /// <summary>
        /// 通知处理器
        /// </summary>
        private NoticeRuleHandler _noticeHandler = new NoticeRuleHandler();

        /// <summary>
        /// 调用节点表达式
        /// </summary>
        private Expression _calledElement = new Expression();

        private Expression _data = new Expression();
        #endregion
    }
}
