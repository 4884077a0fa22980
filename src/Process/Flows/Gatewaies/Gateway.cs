/*
 * Base for routing nodes. It adds only the Join flag, which is computed from the number of input
 * flows.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Common.Actions;

using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Gatewaies
{
    /// <summary>
    /// 网关，路由节点，node节点
    /// </summary>
    public class Gateway : Unit
    {
        public bool Join
        {
            get
            {
                // Two or more input flows make it a join; one or none do not.
                return this.InputFlows.Count > 1;
            }
        }

        public Gateway() : base()
        {
        }
    }
}
