/*
 * Edits one TipsRule. Assigning SrcTipsRule loads the rule's topics, content, UI, priority, task
 * attributes, executors and operates into the child controls, and assigning null clears them.
 * Topic and content text go back to the rule on every change. Priority and the child grids go back
 * only when Save is called. The four priority slots in cbPrior are: 0 for no value, 1 for "1", 2
 * for "-1", and 3 for an expression whose name is in txtPriorExpress.Text and whose value is in
 * its Tag. The dialog buttons read SrcTipsRule directly, so a rule has to be assigned before they
 * are used.
 */
using System.Windows.Controls;
using System.Windows.Input;
using VALRELIO.Workflow.Designer.ControlModel;
using VALRELIO.Workflow.Process.Common;
using System.Windows;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Designer.Common;
using VALRELIO.Workflow.Pro.Validators;
using VALRELIO.Workflow.Designer.Resource;
using System.ComponentModel.DataAnnotations;


namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 催办
    /// </summary>
    public partial class ClEventTips : UserControl
    {
        private Process.Rules.TipsRule _srcTipsRule;

        /// <summary>
        /// 传入数据源（催办实例）
        /// </summary>
        public Process.Rules.TipsRule SrcTipsRule
        {
            get
            {
                return _srcTipsRule;
            }
            set
            {
                // The field is stored before InitData runs because InitData reads the rule back
                // through this property.
                _srcTipsRule = value;
                if (_srcTipsRule != null)
                {
                    InitData();
                }
                else
                {
                    ClearData();
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ClEventTips()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            if (SrcTipsRule == null)
            {
                return;
            }
            // A null topic or content value is shown as an empty string.
            controlTopics.Text = (string.IsNullOrEmpty(SrcTipsRule.Topics.GetValue(""))) ? "" : SrcTipsRule.Topics.GetValue("");
            controlContent.Text = (string.IsNullOrEmpty(SrcTipsRule.Content.GetValue(""))) ? "" : SrcTipsRule.Content.GetValue("");
            controlUI.ReceiveUI = SrcTipsRule.UI;
            // Priority.Value picks the slot. "1" gives index 1 and "-1" gives index 2. A null or
            // empty value gives index 0. Any other value, such as an expression, gives index 3.
            // Save applies the reverse mapping, so these literals have to match the ones there.
            switch (SrcTipsRule.Priority.Value)
            {
                case "1":
                    {
                        cbPrior.SelectedIndex = 1;
                        break;
                    }
                case "-1":
                    {
                        cbPrior.SelectedIndex = 2;
                        break;
                    }
                default:
                    {
                        if (string.IsNullOrEmpty(SrcTipsRule.Priority.Value))
                        {
                            cbPrior.SelectedIndex = 0;
                        }
                        else
                        {
                            // For an expression, the display name goes in the text box and the raw
                            // expression in Tag. Save reads both back from these two places.
                            txtPriorExpress.Text = (string.IsNullOrEmpty(SrcTipsRule.Priority.Name)) ? "" : SrcTipsRule.Priority.Name;
                            txtPriorExpress.Tag = SrcTipsRule.Priority.Value;
                            cbPrior.SelectedIndex = 3;
                        }
                        break;
                    }
            }
            controlGridTaskAttribute.SrcData = SrcTipsRule.TaskAttributes;
            // Executors and ExecutorRanges are passed together in a single call, so the handler
            // grid gets both lists at once.
            controlGridHandler.InitData(SrcTipsRule.Executors, SrcTipsRule.ExecutorRanges);
            ControlOperate.SrcOperatelst = SrcTipsRule.Operates;
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        private void ClearData()
        {
            controlTopics.Text = "";
            controlContent.Text = "";
            controlUI.ReceiveUI = null;
            // With no item selected, cbPrior.SelectedIndex is -1. Save has no case for -1, so it
            // would leave Priority as it is.
            cbPrior.SelectedItem = null;
            controlGridTaskAttribute.SrcData = null;
            controlGridHandler.ExecutorRange = null;
            ControlOperate.SrcOperatelst = null;
        }

        /// <summary>
        /// 标题按钮Click事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dialog = new DlgLanguageSetDialog();
            dialog.SrcExpressionLst = SrcTipsRule.Topics.Values;
            dialog.TextBoxObject = controlTopics;
            dialog.IsVisbleExpress = true;
            dialog.Show();
        }

        /// <summary>
        /// 内容按钮Click事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnContent_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dialog = new DlgLanguageSetDialog();
            dialog.SrcExpressionLst = SrcTipsRule.Content.Values;
            dialog.TextBoxObject = controlContent;
            dialog.IsVisbleExpress = true;
            dialog.Show();
        }

        /// <summary>
        /// 标题TextChanged事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void controlTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (SrcTipsRule == null)
            {
                return;
            }
            // This runs on every keystroke. Setting Text in InitData also raises it, which writes
            // the loaded text back into the rule.
            SrcTipsRule.Topics.SetValue(controlTopics.Text, "");
        }

        /// <summary>
        /// 优先级表达式MouseLeftButtonDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPriorExpress_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the expression text selects the expression slot, so a later Save reads the
            // priority from txtPriorExpress.
            cbPrior.SelectedIndex = 3;
        }

        /// <summary>
        /// 内容TextChanged事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void controlContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (SrcTipsRule == null)
            {
                return;
            }
            SrcTipsRule.Content.SetValue(controlContent.Text, "");
        }

        /// <summary>
        /// 优先级按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPriorExpress_Click(object sender, RoutedEventArgs e)
        {
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            dialog.IsBtnName = true;
            // The dialog is given the current Priority. The edited result comes back only through
            // the DoBackExpression callback registered below.
            dialog.ExpressionKeyValue = SrcTipsRule.Priority;
            dialog.DoBackExpression += new MyExpressChildWindow.DoThingCallBack(dialog_DoBackExpression);
            dialog.Show();
        }

        /// <summary>
        /// 表达式返回事件
        /// </summary>
        /// <param name="expression"></param>
        void dialog_DoBackExpression(Process.Common.Expression expression)
        {
            // A null name or value becomes "". For example, a null expression value leaves Tag as
            // "". Save then stores Priority.Value as "", and the next load turns that into slot 0.
            txtPriorExpress.Tag = (expression.Value == null) ? "" : expression.Value;
            txtPriorExpress.Text = (expression.Name == null) ? "" : expression.Name;
            cbPrior.SelectedIndex = 3;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            if (SrcTipsRule == null)
            {
                return false;
            }
            // Topics and content are written again here so that Save does not depend on the
            // TextChanged handlers having run.
            SrcTipsRule.Topics.SetValue(controlTopics.Text, "");
            SrcTipsRule.Content.SetValue(controlContent.Text, "");
            // The slot chosen in cbPrior decides the stored priority. Slot 0 clears both name and
            // value. Slots 1 and 2 store fixed names and the values "1" and "-1". Slot 3 copies
            // the expression from txtPriorExpress.
            switch (cbPrior.SelectedIndex)
            {
                case 0:
                    {
                        SrcTipsRule.Priority.Name = null;
                        SrcTipsRule.Priority.Value = null;
                        break;
                    }
                case 1:
                    {
                        SrcTipsRule.Priority.Name = "高";
                        SrcTipsRule.Priority.Value = "1";
                        break;
                    }
                case 2:
                    {
                        SrcTipsRule.Priority.Name = "低";
                        SrcTipsRule.Priority.Value = "-1";
                        break;
                    }
                case 3:
                    {
                        // An empty expression name is stored as null. The value is taken from Tag,
                        // which dialog_DoBackExpression and InitData set.
                        SrcTipsRule.Priority.Name = (string.IsNullOrEmpty(txtPriorExpress.Text)) ? null : txtPriorExpress.Text;
                        SrcTipsRule.Priority.Value = txtPriorExpress.Tag == null ? null : txtPriorExpress.Tag.ToString();
                        break;
                    }
            }
            // Each child grid writes its own data back. Once a rule is present, Save reports true
            // whatever the grids do.
            controlGridTaskAttribute.Save();
            controlGridHandler.Save();
            ControlOperate.Save();
            return true;
        }

        /// <summary>
        /// 模式按钮Click事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTipsMode_Click(object sender, RoutedEventArgs e)
        {
            DlgTipsMode dialog = new DlgTipsMode();
            dialog.SrcTips = SrcTipsRule.Tips;
            dialog.Show();
        }
    }
}
