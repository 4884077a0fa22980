/*
 * Defines a task that owns a UI object and three rule handlers (user assignment, advance, back),
 * each created with the instance and reported to the base class from the constructor. Init seeds
 * one default rule into any of the three rule lists that is empty, then runs the base
 * initialisation. The listener hooks attach FreeTaskInitHandler and the user-rule handler to
 * init/after, and the advance and back handlers to complete/before. Each Rules property returns
 * its handler's own list, so adding to it changes what the handler holds.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Tasks
{
    /// <summary>
    /// 接口执行实现类
    /// </summary>
    public class FreeTask : TaskUnit, IUISupport
    {
        /// <summary>
        /// 显示
        /// </summary>
        private Common.UI _ui = new Common.UI();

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

        public FreeTask()
        {
            //同步修改内部对象属性值
            OnProcessObjectFieldChanged(null, _ui, "UI");
            // Each handler is reported as a change from null, under the same string as the public
            // property that returns it.
            OnProcessObjectFieldChanged(null, _userRuleHandler, "UserRuleHandler");
            OnProcessObjectFieldChanged(null, _advanceRuleHandler, "AdvanceRuleHandler");
            OnProcessObjectFieldChanged(null, _backRuleHandler, "BackRuleHandler");
        }

        #region 显示
        [Validators.ProcessUIValidator(false)]
        public Common.UI UI
        {
            get { return _ui; }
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

        public Validators.ProcessList<Rules.Rule> UserRules
        {
            get
            {
                return _userRuleHandler.Rules;
            }
        }
        #endregion

        /// <summary>
        /// The base registrations run first; advance is then added before back on the
        /// complete/before event.
        /// </summary>
        protected override void DoCompleteListener()
        {
            base.DoCompleteListener();
            AddInternalListener("complete", "before", AdvanceRuleHandler);
            AddInternalListener("complete", "before", BackRuleHandler);
        }

        /// <summary>
        /// Does not call the base version, so the init/after listeners added here are exactly
        /// FreeTaskInitHandler followed by the user-rule handler.
        /// </summary>
        protected override void DoInitListener()
        {
            AddInternalListener("init", "after", new FreeTaskInitHandler());
            AddInternalListener("init", "after", UserRuleHandler);
        }

        /// <summary>
        /// Each list is seeded only when it has no rules. A task that already has one back rule
        /// keeps it and gets no defaultBackRule, while its empty advance list still gets
        /// defaultAdvanceRule.
        /// </summary>
        public override void Init()
        {
            if (BackRules.Count == 0)
            {
                var backRule=new Rules.BackRule();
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
                // The default user rule carries one executor whose Value is the expression text
                // "getDefTaskExecutors()".
                Common.Executor executor = new Common.Executor();
                executor.Value = "getDefTaskExecutors()";
                userRule.Executors.Add(executor);

                UserRules.Add(userRule);
            }
            // Runs after seeding, so everything the base initialisation does sees non-empty rule
            // lists.
            base.Init();
        }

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

        /// <summary>
        /// Same list as base.OutputUnits.
        /// </summary>
        public new List<Unit> OutputUnits
        {
            get
            {
                return base.OutputUnits;
            }
        }

        /// <summary>
        /// Returns the same object as the UI property.
        /// </summary>
        public Common.UI GetUI()
        {
            return _ui;
        }

    }
}
