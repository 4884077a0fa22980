
/*
 * Handler task with only an empty constructor.
 */
namespace VALRELIO.Workflow.Process.Tasks
{
    /// <summary>
    /// 接收任务
    /// </summary>
    public class ReceiveTask : HandlerTask
    {
        public ReceiveTask()
        {
        }

    }
}
