/*
 * Edits a Calendar rule's time limit and warning. Assigning SrcCalendar copies its flags, day and
 * hour counts, notice mode and limit and warning expressions into the controls. Assigning null
 * blanks the controls instead. Save writes the controls back into the same Calendar. Each check
 * box enables its own day, hour and expression inputs through its click handler. InitData also
 * calls these handlers directly, so the enabled state matches the loaded flags. Expressions are
 * edited in a DlgExpressionDialog that is handed the target text box.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClCalendar : UserControl
    {
        Calendar _calendar = null;
        /// <summary>
        /// The setter reloads or clears every control at once. InitData reads Limit.Value and
        /// Warning.Value, so a non-null calendar must have both Limit and Warning set.
        /// </summary>
        public Calendar SrcCalendar
        {
            get
            {
                return this._calendar;
            }
            set
            {
                this._calendar = value;

                if (_calendar != null)
                {
                    InitData();
                }
                else
                {
                    ClearData();
                }
            }
        }

        private void InitData()
        {
            if (SrcCalendar.HaveLimit)
            {
                this.ckLimit.IsChecked = true;
                // Setting IsChecked in code does not raise Click, so the handler is called by hand
                // to enable or disable the related inputs.
                ckLimit_Click(null, null);
            }
            else
            {
                this.ckLimit.IsChecked = false;
                ckLimit_Click(null, null);
            }
            if (SrcCalendar.HaveWarning)
            {
                this.ckWarning.IsChecked = true;
                ckWarning_Click(null, null);
            }
            else
            {
                this.ckWarning.IsChecked = false;
                ckWarning_Click(null, null);
            }
            LimitDay.Text = SrcCalendar.LimitDay.ToString();
            LimitHour.Text = SrcCalendar.LimitHour.ToString();
            WarningDay.Text = SrcCalendar.WarningDay.ToString();
            WarningHour.Text = SrcCalendar.WarningHour.ToString();
            // Mode is matched against the entry Values. A null Mode becomes "", which matches no
            // entry, so index 0 ("5*8") is selected below. A Mode of "7*24" selects the second
            // entry.
            this.cmbTipOverTimeNoticeMode.SelectedItem = listTipsMode.FirstOrDefault(p => p.Value == (SrcCalendar.Mode == null ? "" : SrcCalendar.Mode.ToString()));

            if (this.cmbTipOverTimeNoticeMode.SelectedItem == null)
            {
                this.cmbTipOverTimeNoticeMode.SelectedIndex = 0;
            }

            // The expression boxes are overwritten only by non-null values. Save stores null for
            // an unchecked section.
            if (SrcCalendar.Limit.Value!=null)
            {
                this.txtExpressLimit.Text = SrcCalendar.Limit.Value;
            }
            if (SrcCalendar.Warning.Value != null)
            {
                this.txtExpressWarning.Text = SrcCalendar.Warning.Value;
            }
                
           
        }

        private void ClearData()
        {
            LimitDay.Text ="";
            LimitHour.Text = "";
            WarningDay.Text = "";
            WarningHour.Text = "";
            cmbTipOverTimeNoticeMode.SelectedItem = null;

            this.ckLimit.IsChecked = false;
            this.ckWarning.IsChecked = false;

            this.txtExpressLimit.Text = "";
            this.txtExpressWarning.Text = "";
        }

        /// <summary>
        /// Does nothing when no calendar is bound.
        /// </summary>
        public void Save()
        {
            if (SrcCalendar==null)
            {
                return;
            }
            // A day or hour value is kept only if its section is checked and the box is non-empty.
            // Otherwise it is saved as 0. For example, an unchecked limit with LimitDay "3" saves
            // LimitDay 0. int.Parse expects the text to be an integer.
            if (this.ckLimit.IsChecked.Value && !string.IsNullOrEmpty(LimitDay.Text))
            {
                SrcCalendar.LimitDay = int.Parse(LimitDay.Text);
            }
            else
            {
                SrcCalendar.LimitDay = 0;
            }

            if (this.ckLimit.IsChecked.Value && !string.IsNullOrEmpty(LimitHour.Text))
            {
                SrcCalendar.LimitHour = int.Parse(LimitHour.Text);
            }
            else
            {
                SrcCalendar.LimitHour = 0;
            }
            if (this.ckWarning.IsChecked.Value && !string.IsNullOrEmpty(WarningDay.Text))
            {
                SrcCalendar.WarningDay = int.Parse(WarningDay.Text);
            }
            else
            { 
                SrcCalendar.WarningDay = 0;
            }
            if (this.ckWarning.IsChecked.Value && !string.IsNullOrEmpty(WarningHour.Text))
            {
                SrcCalendar.WarningHour = int.Parse(WarningHour.Text);
            }
            else
            {
                SrcCalendar.WarningHour = 0;
            }

            // With no selection, the calendar keeps its previous Mode.
            if (this.cmbTipOverTimeNoticeMode.SelectedItem!=null)
            {
                SrcCalendar.Mode = ((ComboBoxData)this.cmbTipOverTimeNoticeMode.SelectedItem).Value;
            }

            // An unchecked section stores a null expression, whatever its text box holds.
            SrcCalendar.Limit.Value = this.ckLimit.IsChecked.Value ? this.txtExpressLimit.Text : null;
            SrcCalendar.Warning.Value = this.ckWarning.IsChecked.Value ? this.txtExpressWarning.Text : null;
            
        }

        /// <summary>
        /// Name and Value are the same here. Value is what gets stored in Calendar.Mode and matched
        /// again on load.
        /// </summary>
        List<ComboBoxData> listTipsMode = new List<ComboBoxData>() { new ComboBoxData() { Name = "5*8", Value = "5*8" ,},
                                                  new ComboBoxData() { Name = "7*24", Value = "7*24" },
                              };
        public ClCalendar()
        {
            InitializeComponent();
            // The combo is filled in the constructor, before any SrcCalendar is assigned, so
            // InitData's lookup has items to select.
            InitalBasicData();
        }

        private void InitalBasicData()
        {
            this.cmbTipOverTimeNoticeMode.DisplayMemberPath = "Name";
            this.cmbTipOverTimeNoticeMode.ItemsSource = listTipsMode;
            this.cmbTipOverTimeNoticeMode.SelectedIndex = 0;
        }
        /// <summary>
        /// Each day or hour box passes its own companion string to Sylib.CheckTextBoxInputInt on
        /// every text change.
        /// </summary>
        string strLimitDay = "";
        private void LimitDay_TextChanged(object sender, TextChangedEventArgs e)
        {
            Sylib.CheckTextBoxInputInt(sender, strLimitDay);
        }
        string strLimitHour = "";
        private void LimitHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            Sylib.CheckTextBoxInputInt(sender, strLimitHour);
        }

        

        string strWarningDay = "";
        private void WarningDay_TextChanged(object sender, TextChangedEventArgs e)
        {
            Sylib.CheckTextBoxInputInt(sender, strWarningDay);
        }

        string strWarningHour = "";
        private void WarningHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            Sylib.CheckTextBoxInputInt(sender, strWarningHour);
        }

        private void ckLimit_Click(object sender, RoutedEventArgs e)
        {
            // Only the day and hour boxes and the expression button follow the check box. The
            // expression text box itself is not toggled.
            this.LimitDay.IsEnabled = this.ckLimit.IsChecked.Value;
            this.LimitHour.IsEnabled = this.ckLimit.IsChecked.Value;
            this.btnExpressLimit.IsEnabled = this.ckLimit.IsChecked.Value;
        }

        private void ckWarning_Click(object sender, RoutedEventArgs e)
        {
            this.WarningDay.IsEnabled = this.ckWarning.IsChecked.Value;
            this.WarningHour.IsEnabled = this.ckWarning.IsChecked.Value;
            this.btnExpressWarning.IsEnabled = this.ckWarning.IsChecked.Value;
            
        }

        private void btnExpressLimit_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is given the text box, not the calendar. Save later reads the expression
            // from that box.
            DlgExpressionDialog dlg = new DlgExpressionDialog();
            dlg.ExpressionEditObject = this.txtExpressLimit;

            dlg.Show();
        }

        private void btnExpressWarning_Click(object sender, RoutedEventArgs e)
        {
            DlgExpressionDialog dlg = new DlgExpressionDialog();
            dlg.ExpressionEditObject = this.txtExpressWarning ;

            dlg.Show();
        }
    }
}
