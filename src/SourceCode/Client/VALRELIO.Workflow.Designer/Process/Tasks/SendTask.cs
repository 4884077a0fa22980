using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VALRELIO.Workflow.Process.Tasks
{
    public class SendTask : HandlerTask
    {
        
        public SendTask()
        {
        }
    }
}
