/*
 * Lets a node expose its skip rule as one string.
 */
namespace VALRELIO.Workflow.Process
{
    /// <summary>
    /// 支持跳过规则的节点
    /// </summary>
    public interface ISkipSupport
    {
        string GetSkip();
    }
}
