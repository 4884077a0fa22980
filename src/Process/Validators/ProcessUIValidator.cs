/*
 * Reports a task node whose form URL is empty, unless an enclosing process or process range
 * supplies one. It runs only when currentTarget is a Node and the inspected value is non-null.
 * CheckUI tests the node first, and CheckParentProcess climbs Container links only when that test
 * fails.
 */
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Resources;
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Process.Validators
{
    public class ProcessUIValidator : Validator
    {
        private bool _needGetTarget;

        public ProcessUIValidator()
            : this(false)
        {
        }

        public ProcessUIValidator(bool needGetTarget)
            : base(null, null)
        {
            _needGetTarget = needGetTarget;
        }

        protected internal override void DoValidate(
                                                    object objectToValidate,
                                                    object currentTarget,
                                                    ValidationURI validationUri,
                                                    ValidationResults validationResults)
        {
            object objTemp = objectToValidate;

            if (this._needGetTarget)
            {
                objTemp = currentTarget;
            }

            if (objTemp != null && currentTarget != null && currentTarget is Node)
            {
                // Both checks must fail to log, so a URL on the node or on any enclosing container
                // it reaches is enough.
                if (!CheckUI(currentTarget as Node)&&!CheckParentProcess(currentTarget as Node))
                {
                    LogValidationResult(validationResults, GetMessage(objectToValidate, validationUri), currentTarget, validationUri);
                }
            }
        }

        /// <summary>
        /// Only ApprovalTask, VoteTask, UserTask and FreeTask are tested; any other node type
        /// returns true and is never reported. UI and URL are read with no null checks.
        /// </summary>
        private bool CheckUI(Node node)
        {
            if (node is ApprovalTask)
            {
                return !string.IsNullOrEmpty((node as ApprovalTask).UI.URL.Value);
            }

            if (node is VoteTask)
            {
                return !string.IsNullOrEmpty((node as VoteTask).UI.URL.Value);
            }

            if (node is UserTask)
            {
                return !string.IsNullOrEmpty((node as UserTask).UI.URL.Value);
            }

            if (node is FreeTask)
            {
                return !string.IsNullOrEmpty((node as FreeTask).UI.URL.Value);
            }

            return true;
        }

        /// <summary>
        /// Walks up while containers are ProcessRange nodes: a non-empty range URL passes,
        /// otherwise the range's own container is tried. Example: a task in range R1 inside process
        /// P, both URLs empty, fails at R1, recurses to P, and returns false. A container of any
        /// other type returns true.
        /// </summary>
        private bool CheckParentProcess(Node node)
        {
            var parent = node.Container;

            if (parent is Workflow.Process.Process)
            {
                return !string.IsNullOrEmpty((parent as Workflow.Process.Process).UI.URL.Value);
            }

            if (parent is ProcessRange)
            {
                var parentRange = parent as ProcessRange;

                if (!string.IsNullOrEmpty(parentRange.UI.URL.Value))
                {
                    return true;
                }

                return CheckParentProcess(parent);
            }

            return true;
        }
        protected override string DefaultMessageTemplate
        {
            get
            {
                return ProcessValidationResources.ProcessNonNullNonNegatedDefaultMessageTemplate;
            }
        }
    }
}
