/*
 * Hands SrcMultiInstance to the embedded clInstances control when loaded and delegates Save to it.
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
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 实例化
    /// </summary>
    public partial class TabInstances : MyTabBasePage
    {
        #region 属性
        private MultiInstance _multiInstance;
        public MultiInstance SrcMultiInstance
        {
            get
            {
                return _multiInstance;
            }
            set
            {
                _multiInstance = value;
            }
        }
        #endregion
        public TabInstances()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(TabInstances_Loaded);
        }
        #region 事件处理
        void TabInstances_Loaded(object sender, RoutedEventArgs e)
        {
            // Passed only on Loaded, so SrcMultiInstance must be set before the page is shown;
            // later changes are not forwarded.
            clInstances.SrcMultiInstance = this.SrcMultiInstance;
           
        }

        #endregion

        public override bool Save()
        {
            // The child's result is not checked; this tab always reports success.
            clInstances.Save();
            return true;
        }
    }
}
