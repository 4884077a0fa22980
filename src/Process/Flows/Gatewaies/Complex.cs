/*
 * A gateway that can have several outgoing and incoming flows. Branch rules live in a
 * ForkRuleHandler and merge rules in a JoinRuleHandler. AddForkRule and AddJoinRule append to
 * those handlers' lists, which ForkRules and JoinRules expose. MoreOutputUnits and MoreInputUnits
 * give null or true depending on flow counts, and the validator attributes on the rule lists name
 * them as partners. Init hooks the join handler before "start" and the fork handler before
 * "complete", then runs the base initialization.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Common.Actions;

using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Operations;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Gatewaies
{
    /// <summary>
    /// 复合网关
    /// 它所指向的路由节点可以不止一个
    ///                    / u1
    ///      complexGateway
    ///                    \ u2
    /// </summary>
    public class ComplexGateway : Gateway
    {
        private ForkRuleHandler _forkRuleHandler = new ForkRuleHandler();
        private JoinRuleHandler _joinRuleHandler = new JoinRuleHandler();

        public ComplexGateway()
            : base()
        {
            // Both handlers are reported as field values, with null as the prior value, under the
            // names their properties use.
            OnProcessObjectFieldChanged(null, this._forkRuleHandler, "ForkRuleHandler");
            OnProcessObjectFieldChanged(null, this._joinRuleHandler, "JoinRuleHandler");
        } 

        /// <summary>
        /// 复合网关的出边如果有不止一个，需要给这些出边节点指定分支规则
        /// </summary>
        /// <param name="forkRule"></param>
        public void AddForkRule(ForkRule forkRule)
        {
            // Rules are appended in order with no check for duplicates.
            this._forkRuleHandler.Rules.Add(forkRule);
        }

        [SameNullOrNotNullValidator("MoreOutputUnits", "ForkRules", SameNullOrNotNullType.NullOrNotNull, SameNullOrNotNullThen.FormerPropertyNotNullThen, true)]
        public new ProcessList<Rule> ForkRules
        {
            get
            {
                return this._forkRuleHandler.Rules;
            }
        }

        public object MoreOutputUnits
        {
            get
            {
                // Gives a boxed true, never false: with 2 outputs it is true, and with 1 or 0 it
                // is null.
                if (this.OutputUnits.Count > 1)
                {
                    return true;
                }
                return null;
            }
        }

        [ProcessObjectValidator("", false)]
        public ForkRuleHandler ForkRuleHandler
        {
            get { return this._forkRuleHandler; }
        }

        /// <summary>
        /// 复合网关的入边如果有不止一个，需要给这些入边节点指定分支规则
        /// </summary>
        /// <param name="joinRule"></param>
        public void AddJoinRule(JoinRule joinRule)
        {
            this._joinRuleHandler.Rules.Add(joinRule);
        }

        [SameNullOrNotNullValidator("MoreInputUnits", "JoinRules", SameNullOrNotNullType.NullOrNotNull, SameNullOrNotNullThen.FormerPropertyNotNullThen, true)]
        public new ProcessList<Rule> JoinRules
        {
            get
            {
                return this._joinRuleHandler.Rules;
            }
        }

        public object MoreInputUnits
        {
            get
            {
                // Same shape for inputs: 3 input units give true, and 1 gives null.
                if (this.InputUnits.Count > 1)
                {
                    return true;
                }
                return null;
            }
        }

        [ProcessObjectValidator("", false)]
        public JoinRuleHandler JoinRuleHandler
        {
            get { return this._joinRuleHandler; }
        }

        /// <summary>
        /// 初始化，添加delegate
        /// </summary>
        public override void Init()
        {
            // Both listeners are registered before base.Init() runs.
            this.AddInternalListener("start", "before", this.JoinRuleHandler);

            // 选择性分支
            this.AddInternalListener("complete", "before", this.ForkRuleHandler);

            base.Init();
        }
    }
}
