/*
 * Wizard page for the approval rule. On load it edits the first rule of ReceiveRuleLst, or, when
 * the list is empty, a new rule named 审批规则1 with ID approvalRule1 that is not yet in the list.
 * Save writes the control back and adds that new rule only if it received content.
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
    public partial class PgApproval : WizardSetp
    {
        public ProcessList<Rule> ReceiveRuleLst { set; get; }

        /// <summary>
        /// True only for a rule created here; an existing rule is already in the list and is never
        /// added again.
        /// </summary>
        bool isCreateApprovalRule = false;

        private ApprovalRule currentSelRule;

        public PgApproval()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(PgApproval_Loaded);
        }

        void PgApproval_Loaded(object sender, RoutedEventArgs e)
        {
            if (ReceiveRuleLst == null)
            {
                return;
            }
            if (ReceiveRuleLst.Count <= 0)
            {
                currentSelRule = new ApprovalRule();
                currentSelRule.Name = "审批规则1";
                currentSelRule.ID = "approvalRule1";
                isCreateApprovalRule = true;
            }
            else
            {
                // Only the first rule is edited; if it is not an ApprovalRule the cast yields null
                // and the control gets no rule.
                Rule TempRule22 = ReceiveRuleLst.FirstOrDefault();
                if (TempRule22 != null)
                {
                    isCreateApprovalRule = false;
                    currentSelRule = TempRule22 as ApprovalRule;
                }
            }

            if (currentSelRule != null)
            {
                controlApproval.SrcApprovalRule = currentSelRule;
            }
        }

        public override void Save()
        {
            controlApproval.Save();
            // Example: a new rule with no items, no remark values and MustRemark false is dropped,
            // while a single item is enough to add it.
            if (isCreateApprovalRule && (currentSelRule.Approval.Items.Count > 0 || currentSelRule.Approval.Remark.Values.Count > 0 || currentSelRule.Approval.MustRemark))
            {
                ReceiveRuleLst.Add(currentSelRule);
            }
        }
    }
}
