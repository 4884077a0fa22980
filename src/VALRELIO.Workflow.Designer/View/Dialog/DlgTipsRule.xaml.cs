/*
 * Edits a tips rule on a working copy, so Cancel leaves the original untouched. When the dialog
 * loads with SrcTipsRule set, CloneTools.CloneRule copies it into TempTipsRule. InitData then
 * fills the text boxes, priority combo, task attribute grid, handler grid and operation control
 * from that copy. Text edits and the language and tips-mode dialogs also write into the copy. OK
 * saves the controls into the copy, clones it back into the emptied original, passes the rule's
 * tips value to DoBackValue subscribers and closes.
 */
#region

using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Web;

#endregion

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgTipsRule : MyDlgChildWindow
    {
        /// <summary>
        /// Receives SrcTipsRule.Tips.Value after OK has copied the edits back.
        /// </summary>
        public delegate void DoThingCallBack(string value);

        private DoThingCallBack eu;

        public event DoThingCallBack DoBackValue
        {
            add { eu += value; }
            remove { eu -= value; }
        }

        /// <summary>
        /// Rule to edit; it must be set before the dialog loads, otherwise nothing is loaded.
        /// </summary>
        public TipsRule SrcTipsRule { get; set; }

        /// <summary>
        /// Working copy of SrcTipsRule; null when no rule was given.
        /// </summary>
        private TipsRule TempTipsRule;

        /// <summary>
        /// Priority choices: blank maps to "0", high to "1" and low to "-1"; each Value is matched
        /// against the rule's Priority as text.
        /// </summary>
        private List<ComboBoxData> listPriority = new List<ComboBoxData>
            {
                new ComboBoxData{Name=" ",Value="0"},
                new ComboBoxData{Name="高",Value="1"},
                new ComboBoxData{Name="低",Value="-1"},
            };

        public DlgTipsRule()
        {
            InitializeComponent();
            MouseRightButtonDown += CloseRightKey;
            Loaded += DlgTipsRule_Loaded;
        }

        /// <summary>
        /// Marking the right button handled stops Silverlight's own context menu from opening.
        /// </summary>
        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void DlgTipsRule_Loaded(object sender, RoutedEventArgs e)
        {
            InitalBasicData();
            if (SrcTipsRule != null)
            {
                TempTipsRule = new TipsRule();
                CloneTools.CloneRule(SrcTipsRule, TempTipsRule, AppStatic.FlowChartObject.process);
                InitData();
            }
        }

        private void InitalBasicData()
        {
            cbPrior.DisplayMemberPath = "Name";
            cbPrior.ItemsSource = listPriority;
            // No entry is selected until InitData matches the rule's priority.
            cbPrior.SelectedIndex = -1;
        }

        private void InitData()
        {
            // A null or empty value becomes an empty string in the text box.
            controlTopics.Text = string.IsNullOrEmpty(TempTipsRule.Topics.GetValue("")) ? "" : TempTipsRule.Topics.GetValue("");
            controlContent.Text = string.IsNullOrEmpty(TempTipsRule.Content.GetValue("")) ? "" : TempTipsRule.Content.GetValue("");
            // A priority with no matching Value leaves the combo empty; Save then keeps the copy's
            // priority as it was cloned.
            cbPrior.SelectedItem = listPriority.FirstOrDefault(p => p.Value == TempTipsRule.Priority.ToString());
            controlGridTaskAttribute.SrcData = TempTipsRule.TaskAttributes;
            controlGridHandler.InitData(TempTipsRule.Executors, TempTipsRule.ExecutorRanges);
            ControlOperate.SrcOperatelst = TempTipsRule.Operates;
        }

        private void Save()
        {
            TempTipsRule.Topics.SetValue(controlTopics.Text,"");
            TempTipsRule.Content.SetValue(controlContent.Text,"");
            if (cbPrior.SelectedItem != null)
            {
                TempTipsRule.Priority.Value = ((ComboBoxData)cbPrior.SelectedItem).Value.ToString();
            }
            // Each child control's Save pushes its edits; InitData gave these controls the copy's
            // collections.
            controlGridTaskAttribute.Save();
            //设置执行者
            controlGridHandler.Save();

            ControlOperate.Save();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (TempTipsRule != null)
            {
                Save();
                // The original's collections are emptied before the copy is cloned back into them,
                // matching the fresh TipsRule that Loaded cloned into.
                SrcTipsRule.Topics.Clear();
                SrcTipsRule.Content.Clear();
                SrcTipsRule.TaskAttributes.Clear();
                SrcTipsRule.ExecutorRanges.Clear();
                SrcTipsRule.Executors.Clear();
                SrcTipsRule.Operates.Clear();
                CloneTools.CloneRule(TempTipsRule, SrcTipsRule,AppStatic.FlowChartObject.process);        
            }
            if (eu != null)
            {
                // Subscribers receive the tips value, which DlgTipsMode may have changed on the
                // copy.
                eu(SrcTipsRule.Tips.Value);
            }

            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {
            if (TempTipsRule != null)
            {
                // The language dialog receives the copy's topic values and the text box it should
                // update.
                new DlgLanguageSetDialog { SrcExpressionLst = TempTipsRule.Topics.Values, TextBoxObject = controlTopics, IsVisbleExpress = true }.Show();
            }
        }

        private void btnContent_Click(object sender, RoutedEventArgs e)
        {
            if (TempTipsRule != null)
            {
                new DlgLanguageSetDialog { SrcExpressionLst = TempTipsRule.Content.Values, TextBoxObject = controlContent, IsVisbleExpress = true }.Show();
            }
        }

        /// <summary>
        /// Keeps the copy in step as the user types; before a rule is loaded there is nothing to
        /// write to.
        /// </summary>
        private void controlContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TempTipsRule != null)
            {
                TempTipsRule.Content.SetValue(controlContent.Text, "");
            }
        }

        private void controlTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TempTipsRule != null)
            {
                TempTipsRule.Topics.SetValue(controlTopics.Text, "");
            }
        }

        private void btnTipsMode_Click(object sender, RoutedEventArgs e)
        {
            // Edits the copy's Tips, so these changes reach the original only through OK.
            new DlgTipsMode
            {
                SrcTips = TempTipsRule.Tips
            }.Show();
        }

        /// <summary>
        /// Escape discards the working copy, just as Cancel does.
        /// </summary>
        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                DialogResult = false;
            }
        }
    }
}
