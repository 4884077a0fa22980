/*
 * Exposes a trigger's rules through one TriggerRuleHandler that each instance creates itself. The
 * constructor reports that handler to the base class under "TriggerRuleHandler", and TriggerRules
 * returns the handler's own Rules list, so edits to that list change the handler's rules.
 */
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process
{
    public class Trigger : Common.BaseTrigger
    {
        /// <summary>
        /// 触发规则处理器
        /// </summary>
        private TriggerRuleHandler _triggerRuleHandler = new TriggerRuleHandler();

        public Trigger()
        {
            OnProcessObjectFieldChanged(null, _triggerRuleHandler, "TriggerRuleHandler");
        }

        #region 触发规则处理器
        public Validators.ProcessList<Rules.Rule> TriggerRules
        {
            get
            {
                return _triggerRuleHandler.Rules;
            }
        }

        public TriggerRuleHandler TriggerRuleHandler
        {
            get
            {
                return _triggerRuleHandler;
            }
        }
        #endregion
    }
}
