
/*
 * Handler task with no behaviour of its own beyond HandlerTask.
 */
namespace VALRELIO.Workflow.Process.Tasks
{
    /// <summary>
    /// 业务规则任务
    /// </summary>
    public class BusinessRuleTask : HandlerTask
    {
        public BusinessRuleTask()
        {
        }
    }
}
