using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VALRELIO.Workflow.Process.Activities
{
    public class Activity:Unit
    {
        public Activity()
        {
        }        
    }
}
