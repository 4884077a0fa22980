/*
 * Contract for a node that exposes the rule handler for its tasks.
 */
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process
{
    /// <summary>
    /// 有任务规则处理器的节点
    /// </summary>
    public interface ITaskRuleSupport
    {
        RuleHandler GetTaskRuleHandler();
    }
}
