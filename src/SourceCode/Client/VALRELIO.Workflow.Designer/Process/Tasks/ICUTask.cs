using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VALRELIO.Workflow.Process.Tasks
{
    /// <summary>
    /// ICU任务
    /// </summary>
    public class ICUTask : HandlerTask
    {
        public ICUTask()
        {
        }

    }
}
