/*
 * Tooltip panel that shows a node's validation results in a grid, and sizes itself from the number
 * of results. It marks mouse button, key and wheel events as handled and releases mouse capture on
 * move, so input on the tip does not go through to the designer below.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer.Validators
{
    //错误消息提供者
    public partial class NodeTipContent : UserControl
    {
        public NodeTipContent()
        {
            InitializeComponent();
            VALRELIO.Workflow.Chart.TextBoxMenu.SetSilverlightNoMenu(this);

            // Down and up events for both buttons share one handler that marks them handled.
            this.MouseLeftButtonDown += this.OnMouseButtonDown;
            this.MouseLeftButtonUp += this.OnMouseButtonDown;
            this.MouseMove += this.OnMouseMove;
            this.KeyDown += this.OnKeyDown;
            this.KeyUp += this.OnKeyDown;
            this.MouseWheel += this.OnMouseWheel;
            this.MouseRightButtonDown += this.OnMouseButtonDown;
            this.MouseRightButtonUp += this.OnMouseButtonDown;
        }

        #region ValidationResults

        ProcessValidationResults _validationResults;
        public ProcessValidationResults ValidationResults
        {
            get { return _validationResults; }
            set
            {
                // Setting the same results again does not rebuild the grid.
                if (object.Equals(_validationResults, value))
                    return;
                _validationResults = value;
                SetShowMess();
            }
        }
        #region Method
        private void SetShowMess()
        {
            dataGrid.Columns[2].Header = "对象(" + ValidationResults.Count + "条)";
            dataGrid.ItemsSource = ValidationResults.Results;

            this.Width = 420;
            // Grows 25 per row on top of a 26 header for up to five rows, for example 3 results
            // give 101 and 8 results give 151.
            double Hei = 26 + 25 * (ValidationResults.Count > 5 ? 5 : ValidationResults.Count);
            this.Height = Hei;
        }
        #endregion
        #endregion

        /// <summary>
        ///  鼠标事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// 鼠标移动到元素上
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnMouseMove(object sender, MouseEventArgs e)
        {
            (sender as FrameworkElement).ReleaseMouseCapture();
        }

        /// <summary>
        /// 按钮事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// 滚轮处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

    }

}
