/*
 * Extends the user task with an approval rule handler that each instance creates and reports to
 * the base class in its constructor. Init registers the handler as an init/after listener once the
 * inherited initialisation has run.
 */
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Tasks
{
    public class ApprovalTask : UserTask
    {
        #region 审批处理器
        private ApprovalRuleHandler _appRuleHandler = new ApprovalRuleHandler();



        #endregion
        public ApprovalTask()
        {
            //同步修改内部对象属性值
            OnProcessObjectFieldChanged(null, _appRuleHandler, "ApprovalRuleHandler");
        }

        #region 审批处理器
        [Validators.ProcessObjectValidator("", false)]
        public ApprovalRuleHandler ApprovalRuleHandler
        {
            get
            {
                return _appRuleHandler;
            }
        }

        public Validators.ProcessList<Rules.Rule> ApprovalRules
        {
            get
            {
                return _appRuleHandler.Rules;
            }
        }
        #endregion

        public override void Init()
        {
            base.Init();
            // Added after base.Init, so it comes after the default rules and the trans and prophet
            // listeners that UserTask.Init sets up.
            AddInternalListener("init", "after", ApprovalRuleHandler);
        }

        #region 显示
        /// <summary>
        /// 显示
        /// </summary>
        [Validators.ProcessUIValidator(false)]
        public new Common.UI UI
        {
            // Re-declares the inherited UI with the ProcessUIValidator(false) attribute; the
            // object returned is still the one UserTask holds.
            get { return base.UI; }
        }

        #endregion

        public new Validators.ProcessList<Rules.Rule> UserRules
        {
            get
            {
                // Hides the inherited property but returns the same list, so rules added here land
                // in the base user-rule handler.
                return base.UserRules;
            }
        }
    }
}
