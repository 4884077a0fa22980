/*
 * An activity with a single tips rule handler, which is marked InUnit before it is reported to
 * OnProcessObjectFieldChanged. Init runs Unit.Init first and then attaches the handler to the init
 * event, after the unit's own init handlers. TipsRules is the handler's live rule list.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Activities
{
    /// <summary>
    /// 提示活动节点
    /// </summary>
    public class TipsActivity : Activity
    {
        #region 构造与析构

        /// <summary>
        /// 构造函数
        /// </summary>
        public TipsActivity()
            : base()
        {
            // InUnit is set before the report, so the handler already carries the flag when it is
            // first reported.
            this._handler.InUnit = true;

            this.OnProcessObjectFieldChanged(null, this._handler, "Handler");
        }       

        #endregion

        #region 公共属性

        /// <summary>
        /// 提示规则列表
        /// </summary>
        public ProcessList<Rule> TipsRules
        {
            get
            {
                return this._handler.Rules;
            }
        }

        /// <summary>
        /// 提示处理器
        /// </summary>
        [ProcessObjectValidator("",false)]        
        public TipsRuleHandler Handler
        {
            get
            {
                return _handler;
            }
        }

        #endregion 

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Because this is registered after base.Init, on "init"/"after" it comes after
            // UnitInitHandler, SkipHandler and MultiInstanceHandler in registration order.
            this.AddInternalListener("init", "after", _handler);
        }      

        #region 公共字段

        /// <summary>
        /// 输出节点列表
        /// </summary>
        public List<Unit> OutputUnits
        {
            get
            {
                return base.OutputUnits;
            }
        }  

        #endregion

        #region 私有变量

        /// <summary>
        /// 提示处理器
        /// </summary>
        private TipsRuleHandler _handler = new TipsRuleHandler();

        #endregion
    }
}
