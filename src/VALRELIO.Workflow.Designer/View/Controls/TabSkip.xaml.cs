/*
 * Hands ReceiveTaskUnit to the embedded clSkip control when loaded and delegates Save to it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Common.Actions;
using VALRELIO.Workflow.Process;
using System.Windows.Controls.DataVisualization.Charting;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 顺签
    /// </summary>
    public partial class TabSkip : MyTabBasePage
    {
        #region 属性
        private TaskUnit _receiveTaskUnit;
        public TaskUnit ReceiveTaskUnit
        {
            get
            {
                return _receiveTaskUnit;
            }
            set
            {
                _receiveTaskUnit = value;
            }
        }
        #endregion
        public TabSkip()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(TabSkip_Loaded);
        }
        #region 事件处理
        void TabSkip_Loaded(object sender, RoutedEventArgs e)
        {
            // Passed only on Loaded, so ReceiveTaskUnit must be set before the page is shown;
            // later assignments do not reach clSkip.
            clSkip.ReceiveTaskUnit = this.ReceiveTaskUnit;

        }

        #endregion

        public override bool Save()
        {
            // The child's result is not checked; this tab always reports success.
            clSkip.Save();
            return true;
        }
    }
}
