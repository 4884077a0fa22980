/*
 * Pairs a rule join flow with a checked flag, so one list row can carry both the flow and whether
 * that row is selected.
 */
using System.Windows;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process;

namespace VALRELIO.Workflow.Designer
{
    public class JoinFlowExpand
    {
        /// <summary>
        /// 当前记录是否选中
        /// </summary>
        public bool IsChecked { get; set; }
        /// <summary>
        /// 规则联合点前输入规则集合
        /// </summary>
        public VALRELIO.Workflow.Process. Rules.JoinFlow JoinFlow { get; set; }
    }
}
