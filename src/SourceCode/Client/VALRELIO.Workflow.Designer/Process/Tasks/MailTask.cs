
/*
 * HandlerTask subclass with an empty constructor and no members of its own.
 */
namespace VALRELIO.Workflow.Process.Tasks
{
    /// <summary>
    /// 邮件任务
    /// </summary>
    public class MailTask : HandlerTask
    {
        public MailTask()
        {
        }
    }
}
