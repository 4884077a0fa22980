/*
 * An exclusive gateway with no behavior beyond the base Gateway. Its constructor only calls the
 * base constructor.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Common.Actions;

using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Operations;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Gatewaies
{
    /// <summary>
    /// 非相斥性网关
    /// </summary>
    public class ExclusiveGateway : Gateway
    {
        public ExclusiveGateway()
            : base()
        {
        }
    }
}
