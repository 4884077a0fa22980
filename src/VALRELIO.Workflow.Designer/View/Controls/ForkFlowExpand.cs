/*
 * Pairs a ForkFlow with an IsChecked flag; both are plain settable properties with no logic.
 */
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Designer
{
    public class ForkFlowExpand
    {

        /// <summary>
        /// 获取或设置
        /// </summary>
        public bool IsChecked { get; set; }
        /// <summary>
        /// 获取或设置
        /// </summary>
        public ForkFlow ForkFlow { get; set; }
    }
}
