using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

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
