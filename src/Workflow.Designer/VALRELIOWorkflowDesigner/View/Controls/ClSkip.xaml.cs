/*
 * Edits a task unit's Skip expression through a group of radio buttons. Three buttons map to fixed
 * call strings, one clears the value, and one takes free text that is typed in or built in an
 * expression dialog. Assigning ReceiveTaskUnit loads the current Skip into the buttons, and Save
 * writes the checked choice back. The click handlers keep one button checked and enable the text
 * box and dialog button only for the free-text choice.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 简单规则控件
    /// </summary>
    public partial class ClSkip : UserControl
    {
        /// <summary>
        /// 接受需要简单操作的规则控件
        /// </summary>
        private TaskUnit _receiveTaskUnit;
        /// <summary>
        /// 接受需要简单操作的规则控件
        /// </summary>
        public TaskUnit ReceiveTaskUnit
        {
            get
            {
                return _receiveTaskUnit;
            }
            set
            {
                // Setting a non-null unit refreshes the controls from its Skip at once; setting
                // null leaves the controls showing the previous choice.
                _receiveTaskUnit = value;
                if (_receiveTaskUnit != null)
                {
                    InitData();
                }
            }
        }

        public ClSkip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 在初始化显示
        /// </summary>
        private void InitData()
        {
            try
            {
                // A null or empty Skip is shown as the no-skip choice, which Save turns back into
                // null.
                if (ReceiveTaskUnit == null || string.IsNullOrEmpty(ReceiveTaskUnit.Skip))
                {
                    rbtNoStart.IsChecked = true;
                    return;
                }
                // Only these three exact strings select the fixed choices; any other non-empty
                // text is shown as a free expression, with its editor enabled.
                switch (ReceiveTaskUnit.Skip)
                {
                    case "taskExecutorIsEmpty()":
                        rbtNUll.IsChecked = true;
                        break;
                    case "taskExecutorIsCE()":
                        rbtCurrent.IsChecked = true;
                        break;
                    case "taskExecutorCotainsCE()":
                        rbtHasCurrent.IsChecked = true;
                        break;
                    default:
                        if (!string.IsNullOrEmpty(ReceiveTaskUnit.Skip))
                        {
                            txtExpress.Text = ReceiveTaskUnit.Skip;
                            rbtExpress.IsChecked = true;
                            btnExpress.IsEnabled = true; txtExpress.IsEnabled = true;
                        }
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        private void btnExpress_Click(object sender, RoutedEventArgs e)
        {
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            // The dialog is handed the text box itself, and the callback below then overwrites
            // that text with the returned value; a null result clears it.
            dialog.ExpressionEditObject = txtExpress;
            dialog.DoBackValue += new DlgExpressionDialog.DoThingCallBack(dialog_DoBackValue);
            dialog.Show();
        }

        void dialog_DoBackValue(string value)
        {
            txtExpress.Text = value == null ? "" : value;

        }
        /// <summary>
        /// 保存数据
        /// </summary>
        public void Save()
        {
            if (ReceiveTaskUnit == null)
            {
                return;
            }
            // These checks have no else, so if several buttons were checked the last one checked
            // would win; the click handlers keep only one checked. With the expression choice and
            // empty text, Skip is saved as null, just like the no-skip choice.
            if (rbtNoStart.IsChecked.Value)
            {
                ReceiveTaskUnit.Skip = null;
            }
            if (rbtNUll.IsChecked.Value)
            {
                ReceiveTaskUnit.Skip = "taskExecutorIsEmpty()";
            }
            if (rbtCurrent.IsChecked.Value)
            {
                ReceiveTaskUnit.Skip = "taskExecutorIsCE()";
            }
            if (rbtHasCurrent.IsChecked.Value)
            {
                ReceiveTaskUnit.Skip = "taskExecutorCotainsCE()";
            }
            if (rbtExpress.IsChecked.Value)
            {
                ReceiveTaskUnit.Skip = string.IsNullOrEmpty(txtExpress.Text) ? null : txtExpress.Text;
            }
        }

        private void rbtNoStart_Click(object sender, RoutedEventArgs e)
        {
            if (rbtNoStart.IsChecked.Value)
            {
                SetRadioBtn(); rbtNoStart.IsChecked = true;
            }
        }

        private void rbtNUll_Click(object sender, RoutedEventArgs e)
        {
            if (rbtNUll.IsChecked.Value)
            {
                SetRadioBtn(); rbtNUll.IsChecked = true;
            }
        }

        private void rbtCurrent_Click(object sender, RoutedEventArgs e)
        {
            if (rbtCurrent.IsChecked.Value)
            {
                SetRadioBtn(); rbtCurrent.IsChecked = true;
            }
        }

        private void rbtHasCurrent_Click(object sender, RoutedEventArgs e)
        {
            if (rbtHasCurrent.IsChecked.Value)
            {
                SetRadioBtn(); rbtHasCurrent.IsChecked = true;
            }
        }

        private void rbtExpress_Click(object sender, RoutedEventArgs e)
        {
            if (rbtExpress.IsChecked.Value)
            {
                SetRadioBtn(); rbtExpress.IsChecked = true;
                btnExpress.IsEnabled = true; txtExpress.IsEnabled = true;
            }
        }
        /// <summary>
        /// Unchecks every choice and disables the expression editor. Each click handler calls this
        /// and then re-checks its own button, and only the expression handler re-enables the
        /// editor.
        /// </summary>
        private void SetRadioBtn()
        {
            rbtNoStart.IsChecked = false;
            rbtNUll.IsChecked = false;
            rbtCurrent.IsChecked = false;
            rbtHasCurrent.IsChecked = false;
            rbtExpress.IsChecked = false;
            btnExpress.IsEnabled = false; txtExpress.IsEnabled = false;
        }
    }
}
