/*
 * Logs a failure when the inspected value is null, an empty string or an empty collection, using
 * the one start-unit message in both template slots. Every constructor passes false for negated,
 * and the value is objectToValidate or, with needGetTarget, currentTarget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VALRELIO.Runtime.Validation;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Workflow.Common.Resources;

namespace VALRELIO.Workflow.Process.Validators
{
    public class ProcessStartUnitNotNullValidator : ValueValidator
    {
        #region 构造

        public ProcessStartUnitNotNullValidator()
            : this(null, false)
        {
        }

        public ProcessStartUnitNotNullValidator(bool needGetTarget)
            : this(null, needGetTarget)
        {
        }

        public ProcessStartUnitNotNullValidator(string messageTemplate)
            : this(messageTemplate, false)
        {
        }

        public ProcessStartUnitNotNullValidator(string messageTemplate, bool needGetTarget)
            : base(messageTemplate, null, false)
        {
            // Negated is fixed to false by the base call, so only the target switch varies.
            _needGetTarget = needGetTarget;
        }

        #endregion
        private bool _needGetTarget;
        protected internal override void DoValidate(object objectToValidate,
                                                    object currentTarget,
                                                    ValidationURI validationUri,
                                                    ValidationResults validationResults)
        {
            object objTemp = objectToValidate;

            if (this._needGetTarget)
            {
                objTemp = currentTarget;
            }

            // With Negated false, each test compared with !Negated simply asks whether the value
            // is empty; for example null, "" or a Count-0 collection logs, while "x" passes.
            // Unlike ProcessNotNullOrEmptyValidator there is no test for a boxed false.
            if (null == objTemp == !Negated || ((objTemp is string && (string)objTemp == "") == !Negated)
                || ((objTemp != null && objTemp is System.Collections.ICollection && ((System.Collections.ICollection)objTemp).Count <= 0) == !Negated))
            {
                LogValidationResult(validationResults, GetMessage(objectToValidate, validationUri), currentTarget, validationUri);
            }
        }

        /// <summary>
        /// Both the negated and non-negated slots return the same resource.
        /// </summary>
        protected override string DefaultNegatedMessageTemplate
        {
            get { return ProcessValidationResources.ProcessNonNullStartUnitDefaultMessageTemplate; }
        }

        protected override string DefaultNonNegatedMessageTemplate
        {
            get { return ProcessValidationResources.ProcessNonNullStartUnitDefaultMessageTemplate; }
        }
    }
}
