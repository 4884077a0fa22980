/*
 * Edits one Approval in the designer: assigning the Approval property pushes its vote items,
 * must-remark flag and remark text into the child controls, or clears and disables them all when
 * it is null. Remark edits flow back into Approval.Remark as they are typed, while the vote items
 * and must-remark flag reach Approval only when Save is called.
 */
using VALRELIO.Workflow.Process.Common;
using System.Windows;
using System.Windows.Controls;

namespace VALRELIO.Workflow.Designer
{
    /// <SUMMARY>
    /// 立呆郡 : 喘合 冀 擂氓 胶泼
    /// </SUMMARY>
    public partial class ClApprovalItem : UserControl
    {
        private Approval _approval;
        public Approval Approval
        {
            get { return _approval; }
            set
            {
                _approval = value;
                LoadData();
            }
        }
        public ClApprovalItem()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Disabling btnRemark when Approval is null keeps btnRemark_Click from running then, since
        /// that handler reads Approval.Remark without a null check.
        /// </summary>
        private void LoadData()
        {
            if (Approval == null)
            {
                this.ControlVote.SrcData = null;
                this.ckMustRemark.IsChecked = false;
                this.txtRemark.Text = "";


                this.ControlVote.IsEnabled = false;
                this.ckMustRemark.IsEnabled = false;
                this.txtRemark.IsEnabled = false;
                this.btnRemark.IsEnabled = false;


                return;
            }
            this.ControlVote.SrcData = Approval.Items;
            this.ckMustRemark.IsChecked = Approval.MustRemark;
            // The remark text is read under the empty key, the same key txtRemark_TextChanged
            // writes back to.
            this.txtRemark.Text = Approval.Remark.GetValue("") ?? "";

            this.ControlVote.IsEnabled = true;
            this.ckMustRemark.IsEnabled = true;
            this.txtRemark.IsEnabled = true;
            this.btnRemark.IsEnabled = true;

        }

        /// <SUMMARY>
        /// 宏耗局磊 貌魂
        /// </SUMMARY>
        private void btnRemark_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dlg = new DlgLanguageSetDialog();
            dlg.SrcNameLst = Approval.Remark.Values;
            dlg.TextBoxObject = this.txtRemark;
            dlg.Show();
        }

        private void txtRemark_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Approval != null)
            {
                Approval.Remark.SetValue(this.txtRemark.Text, "");
            }
        }
        /// <SUMMARY>
        /// 历厘
        /// </SUMMARY>
        public void Save()
        {
            if (Approval != null)
            {

                // The must-remark checkbox is not tracked as it changes, so its state reaches
                // Approval only through this call.
                this.ControlVote.Save();
                Approval.MustRemark = this.ckMustRemark.IsChecked.Value;


            }
        }
    }
}
