/*
 * Task backed by a ServiceHandler and an advance rule handler, both created per instance; only the
 * service handler is reported to the base class, under "Handler". Init seeds defaultAdvanceRule
 * when the advance list is empty, runs the base initialisation, and then registers the service
 * handler on init/after. The completion hook adds the advance handler on complete/before.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Tasks
{
    /// <summary>
    /// 服务任务
    /// </summary>
    public class ServiceTask: TaskUnit
    {
        private ServiceHandler _handler = new ServiceHandler();
        /// <summary>
        /// 推进规则处理器
        /// </summary>
        private AdvanceRuleHandler _advanceHandler = new AdvanceRuleHandler();

        public ServiceTask()
        {
            OnProcessObjectFieldChanged(null, _handler, "Handler");
        }

        [Validators.ProcessObjectValidator("", false)]
        public Common.Service Service 
        {
            // Read-only; the object returned is the handler's own service.
            get { return _handler.Service; }
        }

        protected override void DoInitListener()
        {
            // Adds nothing to the inherited init registrations.
            base.DoInitListener();
        }

        protected override void DoCompleteListener()
        {
            base.DoCompleteListener();
            AddInternalListener("complete", "before", AdvanceRuleHandler);
        }

        public override void Init()
        {
            // Seeded before base.Init so the base initialisation sees at least one advance rule;
            // an existing rule suppresses the default.
            if (AdvanceRules.Count == 0)
            {
                var prefRule = new Rules.AdvanceRule();
                prefRule.Name = "defaultAdvanceRule";
                AdvanceRules.Add(prefRule);
            }

            base.Init();
            AddInternalListener("init", "after", _handler);
        }

        public new List<Unit> OutputUnits
        {
            get
            {
                return base.OutputUnits;
            }
        }

        #region 推进规则处理器
        public AdvanceRuleHandler AdvanceRuleHandler
        {
            get
            {
                return _advanceHandler;
            }
        }

        public Validators.ProcessList<Rules.Rule> AdvanceRules
        {
            get
            {
                return _advanceHandler.Rules;
            }
        }
        #endregion
    }
}
