using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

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
