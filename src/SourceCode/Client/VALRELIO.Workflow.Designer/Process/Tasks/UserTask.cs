/*
 * Defines the main human task. Each instance creates a UI object and six rule handlers (user
 * assignment, advance, back, notice, delegation, carbon copy) and reports each one to the base
 * class from the constructor. Each Rules property returns its handler's own list. Init seeds
 * default back, advance and user rules into empty lists, runs the base initialisation, and then
 * adds listeners for the trans and prophet events. The DoInitListener and DoCompleteListener
 * overrides attach handlers to init, complete and force. ApprovalTask and VoteTask extend this
 * type and run this Init before adding their own handlers.
 */
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Tasks
{
    /// <summary>
    /// 接口执行实现类
    /// </summary>
    public class UserTask : TaskUnit, ITaskRuleSupport, IUISupport
    {
        #region 接口规则处理器声明

        /// <summary>
        /// 用户分派规则处理器
        /// </summary>
        private UserRuleHandler _userRuleHandler = new UserRuleHandler();

        /// <summary>
        /// 推进规则处理器
        /// </summary>
        private AdvanceRuleHandler _advanceRuleHandler = new AdvanceRuleHandler();

        /// <summary>
        /// 打回规则处理器
        /// </summary>
        private BackRuleHandler _backRuleHandler = new BackRuleHandler();

        /// <summary>
        /// 通知规则处理器
        /// </summary>
        private NoticeRuleHandler _noticeRuleHandler = new NoticeRuleHandler();

        /// <summary>
        /// 委托规则处理器
        /// </summary>
        private TransRuleHandler _transRuleHandler = new TransRuleHandler();
        
        /// <summary>
        /// 抄送规则处理器
        /// </summary>
        private CCRuleHandler _ccRuleHandler = new CCRuleHandler();

        #endregion

        #region 显示
        /// <summary>
        /// 显示
        /// </summary>
        private Common.UI _ui = new Common.UI();
        #endregion

        public UserTask()
        {
            //同步修改内部对象属性值
            OnProcessObjectFieldChanged(null, _ui, "UI");

            // Each name given is the name of the public property that returns that handler.
            OnProcessObjectFieldChanged(null, _userRuleHandler, "UserRuleHandler");
            OnProcessObjectFieldChanged(null, _advanceRuleHandler, "AdvanceRuleHandler");
            OnProcessObjectFieldChanged(null, _backRuleHandler, "BackRuleHandler");
            OnProcessObjectFieldChanged(null, _noticeRuleHandler, "NoticeRuleHandler");
            OnProcessObjectFieldChanged(null, _transRuleHandler, "TransRuleHandler");
            OnProcessObjectFieldChanged(null, _ccRuleHandler, "CCRuleHandler");
        }


        #region 显示
        [Validators.ProcessUIValidator(false)]
        public Common.UI UI
        {
            get { return _ui; }
        }

        /// <summary>
        /// Returns the same object as the UI property.
        /// </summary>
        public Common.UI GetUI()
        {
            return _ui;
        }

        #endregion


        #region 用户分派规则处理器
        [Validators.ProcessObjectValidator("", false)]
        public UserRuleHandler UserRuleHandler
        {
            get 
            {
                return _userRuleHandler;
            }
        }

        /// <summary>
        /// The task-rule handler this type offers is the user-assignment handler, the same object
        /// as UserRuleHandler.
        /// </summary>
        public RuleHandler GetTaskRuleHandler()
        {
            return _userRuleHandler;
        }


        public Validators.ProcessList<Rules.Rule> UserRules
        {
            get
            {
                return _userRuleHandler.Rules;
            }
        }
        #endregion


        #region 推进规则处理器
        [Validators.ProcessObjectValidator("", false)]
        public AdvanceRuleHandler AdvanceRuleHandler
        {
            get
            {
                return _advanceRuleHandler;
            }
        }

        public Validators.ProcessList<Rules.Rule> AdvanceRules
        {
            get
            {
                return _advanceRuleHandler.Rules;
            }
        }
        #endregion

        #region 打回规则处理器
        [Validators.ProcessObjectValidator("", false)]
        public BackRuleHandler BackRuleHandler
        {
            get
            {
                return _backRuleHandler;
            }
        }

        public Validators.ProcessList<Rules.Rule> BackRules
        {
            get
            {
                return _backRuleHandler.Rules;
            }
        }
        #endregion
        
        #region 通知规则处理器
        [Validators.ProcessObjectValidator("", false)]
        public NoticeRuleHandler NoticeRuleHandler
        {
            get
            {
                return _noticeRuleHandler;
            }
        }

        public Validators.ProcessList<Rules.Rule> NoticeRules
        {
            get
            {
                return _noticeRuleHandler.Rules;
            }
        }
        #endregion

        #region 委托规则处理器
        [Validators.ProcessObjectValidator("", false)]
        public TransRuleHandler TransRuleHandler
        {
            get
            {
                return _transRuleHandler;
            }
        }

        public Validators.ProcessList<Rules.Rule> TransRules
        {
            get
            {
                return _transRuleHandler.Rules;
            }
        }

        #endregion

        #region 抄送规则处理器
        [Validators.ProcessObjectValidator("", false)]
        public CCRuleHandler CCRuleHandler
        {
            get
            {
                return _ccRuleHandler;
            }
        }

        public Validators.ProcessList<Rules.Rule> CCRules
        {
            get
            {
                return _ccRuleHandler.Rules;
            }
        }
        #endregion


        /// <summary>
        /// Base registrations come first; the user and CC handlers are then added to init/after in
        /// that order.
        /// </summary>
        protected override void DoInitListener()
        {
            base.DoInitListener();
            AddInternalListener("init", "after", UserRuleHandler);
            AddInternalListener("init", "after", CCRuleHandler);
        }

        protected override void DoCompleteListener()
        {
            base.DoCompleteListener();
            // On complete/before, advance is registered before back.
            AddInternalListener("complete", "before", AdvanceRuleHandler);

            // The same advance handler instance also listens to force/before.
            AddInternalListener("force", "before", AdvanceRuleHandler);

            AddInternalListener("complete", "before", BackRuleHandler);
            // After completion, the notice handler and a fresh AdvanceRuleHandler2 are registered;
            // the latter is created on each call rather than held in a field.
            AddInternalListener("complete", "after", NoticeRuleHandler);
            AddInternalListener("complete", "after", new AdvanceRuleHandler2());
        }

        /// <summary>
        /// Defaults go in before base.Init, so anything the base initialisation does finds at least
        /// one back, advance and user rule. A list that already has rules, for example two user
        /// rules, is left unchanged.
        /// </summary>
        public override void Init()
        {
            if (BackRules.Count == 0)
            {
                var backRule = new Rules.BackRule();
                backRule.Name = "defaultBackRule";
                BackRules.Add(backRule);
            }
            if (AdvanceRules.Count == 0)
            {
                var prefRule = new Rules.AdvanceRule();
                prefRule.Name = "defaultAdvanceRule";
                AdvanceRules.Add(prefRule);
            }
            if (UserRules.Count == 0)
            {
                var userRule = new Rules.UserRule();
                userRule.Name = "defaultUserRule";
                // The default user rule gets one executor whose Value is the text
                // "getDefTaskExecutors()".
                Common.Executor executor = new Common.Executor();
                executor.Value = "getDefTaskExecutors()";
                userRule.Executors.Add(executor);
                UserRules.Add(userRule);
            }
            base.Init();
            // These trans/after registrations come after base.Init, so the CC handler listens on
            // both init/after and trans/after.
            AddInternalListener("trans", "after", TransRuleHandler);
            AddInternalListener("trans", "after", CCRuleHandler);

            // Each time Init runs, a new RefreshHandler is created for the prophet/after event.
            AddInternalListener("prophet", "after", new RefreshHandler());
        }
    }
}
