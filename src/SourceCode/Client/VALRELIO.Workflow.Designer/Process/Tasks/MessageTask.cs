
/*
 * HandlerTask subclass whose behaviour all comes from HandlerTask.
 */
namespace VALRELIO.Workflow.Process.Tasks
{
    /// <summary>
    /// 消息任务
    /// </summary>
    public class MessageTask : HandlerTask
    {
        public MessageTask()
        {
        }
    }
}
