/*
 * An activity whose only addition is a condition expression. The condition is created with the
 * default "true" value and reported to OnProcessObjectFieldChanged in the constructor. The
 * property has no setter, so callers edit the existing Condition instead of replacing it.
 */
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Activities
{
    /// <summary>
    /// 条件节点    
    /// </summary>
    public class ConditionActivity : Activity
    {
        #region 构造与析构

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConditionActivity()
            : base()
        {                        
            this.OnProcessObjectFieldChanged(null, this._condition, "Condition");
        }

        #endregion

        #region 公共属性

        /// <summary>
        /// 条件表达式
        /// </summary>
        [ProcessObjectValidator("",false)]
        public Condition Condition
        {
            get
            {
                // On a new node, Condition.Enabled stays false until the condition's value is
                // changed from "true".
                return this._condition;
            }
        }

        #endregion

        #region 私有变量    

        /// <summary>
        /// 条件表达式
        /// </summary>
        private Condition _condition = new Condition();

        #endregion
    }
}
