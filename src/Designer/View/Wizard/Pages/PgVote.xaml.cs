/*
 * Wizard page for the countersign (vote) rule. On load it edits the first rule in ReceiveRuleLst,
 * or, if the list is empty, a new rule named 会签规则1 with ID voteRule1 that is kept outside the
 * list. Save writes the control back and appends the new rule only when IsSetVoteValue finds some
 * content in it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Rules;
using System.Linq;

namespace VALRELIO.Workflow.Designer
{
    public partial class PgVote : WizardSetp
    {

        public ProcessList<Rule> ReceiveRuleLst{set;get;}
        /// <summary>
        /// True only for a rule created on load; an existing rule is already in the list and is not
        /// added again.
        /// </summary>
        bool isCreateVoteRule = false;

        private VoteRule currentSelRule;
        public PgVote()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(PgVote_Loaded);
        }

        void PgVote_Loaded(object sender, RoutedEventArgs e)
        {
            if (ReceiveRuleLst == null)
            {
                return;
            }
            if (ReceiveRuleLst.Count <= 0)
            {
                currentSelRule = new VoteRule();
                currentSelRule.Name = "会签规则1";
                currentSelRule.ID = "voteRule1";
                isCreateVoteRule = true;          
            }
            else
            {
                // Only the first rule is edited; a first rule that is not a VoteRule casts to
                // null, and the control then gets no rule.
                Rule TempRule22 = ReceiveRuleLst.FirstOrDefault();
                if (TempRule22 != null)
                {
                    isCreateVoteRule = false;
                    currentSelRule = TempRule22 as VoteRule;
                }
            }
         
            if (currentSelRule != null)
            {
                controlVote.SrcVoteRule = currentSelRule;
            }
        }

        /// <summary>
        /// Returns true if any one field has content: items, topics, a count above zero,
        /// description or ViewData. Example: Count 3 with everything else empty gives true; Count 0
        /// with everything else empty gives false, and Save drops the new rule.
        /// </summary>
        private bool IsSetVoteValue()
        {
            bool isSet = false;
            if (currentSelRule.Vote.Items.Count > 0)
            {
                isSet = true;
            }
            if (!string.IsNullOrEmpty(currentSelRule.Vote.Topics.GetValue("")))
            {
                isSet = true;
            }
            if (currentSelRule.Vote.Count > 0)
            {
                isSet = true;
            }
            if (!string.IsNullOrEmpty(currentSelRule.Vote.Description.GetValue("")))
            {
                isSet = true;
            }
            if (currentSelRule.Vote.ViewData)
            {
                isSet = true;
            }
            return isSet;
        }

        /// <summary>
        /// The control must save first so that IsSetVoteValue reads the values just entered.
        /// </summary>
        public override void Save()
        {
            controlVote.Save();

            if (isCreateVoteRule && IsSetVoteValue())
            {
                ReceiveRuleLst.Add(currentSelRule);
            }
        }
    }
}
