/*
 * Edits the Approval part of an ApprovalRule. Assigning SrcApprovalRule fills the vote-item grid,
 * the remark text and the must-remark box from the rule. Save writes the remark, the checkbox and
 * the grid back. The remark is also written on every text change, and the remark button opens a
 * language dialog bound to the remark's value list and this text box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Designer
{
    public partial class ControlApprovalWizard : UserControl
    {
        #region ============================= Attributes =============================

        private ApprovalRule _srcApprovalRule;
        /// <summary>
        /// Assigning null stores null but leaves the controls showing the previous rule's data.
        /// </summary>
        public ApprovalRule SrcApprovalRule
        {
            get { return _srcApprovalRule; }
            set
            {
                _srcApprovalRule = value;
                if (_srcApprovalRule != null)
                {                  
                    InitData();
                }
            }
        }

        #endregion

        #region ============================= Initialize =============================

        public ControlApprovalWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The remark is read with an empty-string key, and a null result is shown as an empty box.
        /// </summary>
        private void InitData()
        {
            controlGridVoteItem.SrcData = SrcApprovalRule.Approval.Items;
            txtRemark.Text =string.IsNullOrEmpty(SrcApprovalRule.Approval.Remark.GetValue(""))?"": SrcApprovalRule.Approval.Remark.GetValue("");
           
            if (SrcApprovalRule.Approval.MustRemark)
            {
                ckMustRemark.IsChecked = true;
            }
            else
            {
                ckMustRemark.IsChecked = false;
            }
        }

        /// <summary>
        /// PgApproval calls this before it checks Items, Remark values and MustRemark to decide
        /// whether a newly created rule is kept, so the checkbox and grid must be written here
        /// first.
        /// </summary>
        public void Save()
        {
            if (SrcApprovalRule == null)
            {
                return;
            }
            SrcApprovalRule.Approval.Remark.SetValue(this.txtRemark.Text,"");
            if (ckMustRemark.IsChecked.Value)
            {
                SrcApprovalRule.Approval.MustRemark = true;
            }
            else
            {
                SrcApprovalRule.Approval.MustRemark = false;
            }

            controlGridVoteItem.Save();
        }
        #endregion

        #region ============================= Event Handled =============================       

        /// <summary>
        /// Without a rule there is no value list to edit, so the button does nothing.
        /// </summary>
        private void btnRemark_Click(object sender, RoutedEventArgs e)
        {
            if (SrcApprovalRule == null)
            {
                return;
            }
            
            DlgLanguageSetDialog dialogGGBT = new DlgLanguageSetDialog();
            dialogGGBT.SrcNameLst = SrcApprovalRule.Approval.Remark.Values;
            dialogGGBT.TextBoxObject = txtRemark;
            dialogGGBT.Show();
        }
        
        /// <summary>
        /// Keeps the remark in the model while the user types, so it is current even without Save;
        /// InitData's assignment to the box fires this too.
        /// </summary>
        private void txtRemark_TextChanged(object sender, TextChangedEventArgs e)
        {
           if(SrcApprovalRule!=null)
           {
               SrcApprovalRule.Approval.Remark.SetValue(txtRemark.Text,"");
           }
        }
        #endregion        
    }
}
