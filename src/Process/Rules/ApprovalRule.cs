/*
 * Rule carrying one Approval object, created with the rule and reported as a field change from
 * null. The setter replaces it without a change report.
 */
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Rules
{
    public class ApprovalRule : Rule
    {
        private Approval _approval = new Approval();

        public ApprovalRule()
        {
            OnProcessObjectFieldChanged(null, _approval, "Approval");
        }

        [ProcessObjectValidator("", false)]
        public Approval Approval
        {
            get
            {
                return _approval;
            }
            set
            {
                _approval = value;
            }
        }
    }
}
