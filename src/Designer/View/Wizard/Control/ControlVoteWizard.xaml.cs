/*
 * Edits the Vote part of a VoteRule. Assigning SrcVoteRule fills the topics, count, description,
 * view-data checkbox and vote-item grid from the rule. Save writes them back, turning the count
 * text into a number. Topics and description are also pushed to the model on each text change, and
 * each can be edited per language in DlgLanguageSetDialog, which receives its value list and
 * matching text box. Save and the topics and description handlers do nothing while no rule is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Designer
{
    public partial class ControlVoteWizard : UserControl
    {

        #region ============================= Attributes =============================

        /// <summary>
        /// Public backing store of SrcVoteRule; assigning it directly skips InitData, so the
        /// controls are not refreshed.
        /// </summary>
        public VoteRule _srcVoteRule { get; set; }
        /// <summary>
        /// A non-null assignment reloads every control from the rule; null is stored with no
        /// refresh.
        /// </summary>
        public VoteRule SrcVoteRule
        {
            get { return _srcVoteRule; }
            set
            {
                _srcVoteRule = value;
                if (_srcVoteRule != null)
                {
                    InitData();
                }
            }
        }

        #endregion

        #region ============================= Initialize =============================
        string strCount = "";
        public ControlVoteWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null or empty topics and description show as empty text; the count is shown through
        /// ToString, so 0 appears as "0" and reads back as 0 on Save.
        /// </summary>
        private void InitData()
        {
            txtTopics.Text = string.IsNullOrEmpty(SrcVoteRule.Vote.Topics.GetValue(""))?"" : SrcVoteRule.Vote.Topics.GetValue("");
            txtCount.Text = SrcVoteRule.Vote.Count.ToString();
            controlGridVoteItem.SrcData = SrcVoteRule.Vote.Items;
            txtDescription.Text = string.IsNullOrEmpty(SrcVoteRule.Vote.Description.GetValue(""))? "" : SrcVoteRule.Vote.Description.GetValue("");

            if (SrcVoteRule.Vote.ViewData)
            {
                ckViewData.IsChecked = true;
            }
            else
            {
                ckViewData.IsChecked = false;
            }
        }
        /// <summary>
        /// Count example: empty text stores 0 and "5" stores 5. PgVote reads Count, Topics,
        /// Description, ViewData and Items right after this call, so they must be written here.
        /// </summary>
        public void Save()
        {
            if (SrcVoteRule != null)
            {
                SrcVoteRule.Vote.Topics.SetValue(this.txtTopics.Text,"");
                SrcVoteRule.Vote.Count = string.IsNullOrEmpty(this.txtCount.Text) ? 0 : int.Parse(this.txtCount.Text);
                SrcVoteRule.Vote.Description.SetValue(this.txtDescription.Text,"");
                if (ckViewData.IsChecked.Value)
                {
                    SrcVoteRule.Vote.ViewData = true;
                }
                else
                {
                    SrcVoteRule.Vote.ViewData = false;
                }

                controlGridVoteItem.Save();
            }
        }
        #endregion

        #region ============================= Event Handled =============================

        /// <summary>
        /// Unlike the approval remark, this dialog gets the value list through SrcExpressionLst
        /// with IsVisbleExpress set to true.
        /// </summary>
        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {
            if (SrcVoteRule == null)
            {
                return;
            }
            DlgLanguageSetDialog dialogLanguageSetDialog = new DlgLanguageSetDialog();
            dialogLanguageSetDialog.SrcExpressionLst = SrcVoteRule.Vote.Topics.Values;
            dialogLanguageSetDialog.IsVisbleExpress = true;
            dialogLanguageSetDialog.TextBoxObject = txtTopics;         
            dialogLanguageSetDialog.Show();
        }
        /// <summary>
        /// Topics stay current in the model as the user types; InitData's assignment also fires
        /// this.
        /// </summary>
        private void txtTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (SrcVoteRule != null)
            {
                SrcVoteRule.Vote.Topics.SetValue(txtTopics.Text,"");
            }
        }
        /// <summary>
        /// Runs on every change of the count box, including InitData's assignment, whether or not a
        /// rule is set.
        /// </summary>
        private void txtCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            Sylib.CheckTextBoxInputInt(sender, strCount);
        }
        private void btnDescription_Click(object sender, RoutedEventArgs e)
        {
            if (SrcVoteRule == null)
            {
                return;
            }
            DlgLanguageSetDialog dialogGGBT = new DlgLanguageSetDialog();
            dialogGGBT.SrcExpressionLst = SrcVoteRule.Vote.Description.Values;
            dialogGGBT.IsVisbleExpress = true;
            dialogGGBT.TextBoxObject =txtDescription;
            dialogGGBT.Show();
        }
        /// <summary>
        /// Same live update as topics, for the description.
        /// </summary>
        private void txtDescription_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (SrcVoteRule != null)
            {
                SrcVoteRule.Vote.Description.SetValue(txtDescription.Text,"");
            }
        }
        #endregion
    }
}
