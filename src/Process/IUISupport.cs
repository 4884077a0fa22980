/*
 * Contract for a node that can hand back its UI settings object on request.
 */
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process
{
    /// <summary>
    /// 支持界面设置的节点
    /// </summary>
    public interface IUISupport
    {
        UI GetUI();
    }
}
