/*
 * Extends the user task with a vote rule handler that each instance creates and reports to the
 * base class in its constructor. Init registers that handler on init/after once UserTask.Init has
 * seeded its defaults and added its own listeners.
 */
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Tasks
{
    /// <summary>
    /// 投票任务
    /// </summary>
    public class VoteTask : UserTask
    {
        #region 投票处理器
        private VoteRuleHandler _voteRuleHandler = new VoteRuleHandler();


        #endregion
        public VoteTask()
        {
            //同步修改内部对象属性值
            OnProcessObjectFieldChanged(null, _voteRuleHandler, "VoteRuleHandler");
        }

        #region 投票处理器
        [Validators.ProcessObjectValidator("", false)]
        public VoteRuleHandler VoteRuleHandler
        {
            get
            {
                return _voteRuleHandler;
            }
        }

        public Validators.ProcessList<Rules.Rule> VoteRules
        {
            get
            {
                return _voteRuleHandler.Rules;
            }
        }
        #endregion

        public override void Init()
        {
            base.Init();
            AddInternalListener("init", "after", VoteRuleHandler);
        }

        #region 显示
        /// <summary>
        /// 显示
        /// </summary>
        [Validators.ProcessUIValidator(false)]
        public new Common.UI UI
        {
            // Returns the UserTask UI object, re-declared here to carry ProcessUIValidator(false)
            // on this type.
            get { return base.UI; }
        }

        #endregion

        public new Validators.ProcessList<Rules.Rule> UserRules
        {
            get
            {
                // Same list as the inherited UserRules, held by the base user-rule handler.
                return base.UserRules;
            }
        }
    }
}
