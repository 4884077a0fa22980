/*
 * Lets a node expose its multi-instance settings through one getter.
 */
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process
{
    /// <summary>
    /// 支持多实例的节点
    /// </summary>
    public interface IMultiInstanceSupport
    {
        MultiInstance GetMultiInstance();
    }
}
