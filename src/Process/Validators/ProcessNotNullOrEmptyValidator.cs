/*
 * Logs a failure when the inspected value counts as empty: null, an empty string, an empty
 * collection, or a boxed false. With Negated set, the null, empty-string and empty-collection
 * tests are each inverted, while the false test stays as it is. The value is objectToValidate, or
 * currentTarget when needGetTarget is set; the message is always built from objectToValidate.
 */
using System;
using VALRELIO.Runtime.Validation;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Workflow.Common.Resources;

namespace VALRELIO.Workflow.Process.Validators
{
    public class ProcessNotNullOrEmptyValidator : ValueValidator
    {
        #region 构造
        public ProcessNotNullOrEmptyValidator()
            : this(false, null, false)
        {
        }

        public ProcessNotNullOrEmptyValidator(bool needGetTarget)
            : this(false, null, needGetTarget)
        {
        }

        /// <summary>
        /// Note the argument order: needGetTarget comes first here, while the three-argument
        /// constructor takes negated first.
        /// </summary>
        public ProcessNotNullOrEmptyValidator(bool needGetTarget, bool negated)
            : this(negated, null, needGetTarget)
        {
        }

        public ProcessNotNullOrEmptyValidator(string messageTemplate)
            : this(false, messageTemplate, false)
        {
        }

        public ProcessNotNullOrEmptyValidator(string messageTemplate, bool needGetTarget)
            : this(false, messageTemplate, needGetTarget)
        {
        }

        public ProcessNotNullOrEmptyValidator(bool negated, string messageTemplate)
            : this(negated, messageTemplate, false)
        {
        }

        public ProcessNotNullOrEmptyValidator(bool negated, string messageTemplate, bool needGetTarget)
            : base(messageTemplate, null, negated)
        {
            // Negated and the message template are kept by the base ValueValidator; only the
            // target switch is stored here.
            _needGetTarget = needGetTarget;
        }

        #endregion
        private bool _needGetTarget;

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

            // Comparing each test with !Negated makes it a failure test when not negated; for
            // example "" or an empty List with Count 0 logs, while "x" or a one-item list does
            // not. A boxed false logs in either mode, and any one test is enough to log.
            if ((objTemp is bool && !(bool)objTemp) || (null == objTemp == !Negated)
                || ((objTemp is string && (string)objTemp == "") == !Negated)
                || ((objTemp != null && objTemp is System.Collections.ICollection && ((System.Collections.ICollection)objTemp).Count <= 0) == !Negated))
            {
                LogValidationResult(validationResults, GetMessage(objectToValidate, validationUri), currentTarget, validationUri);
            }
        }

        protected override string DefaultNegatedMessageTemplate
        {
            get { return ProcessValidationResources.ProcessNonNullNegatedDefaultMessageTemplate; }
        }

        protected override string DefaultNonNegatedMessageTemplate
        {
            // A missing resource string becomes an empty template rather than null.
            get { return ProcessValidationResources.ProcessNonNullNonNegatedDefaultMessageTemplate ?? string.Empty; }
        }
    }
}
