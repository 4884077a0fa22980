
/*
 * Value validator that flags a feed value that is zero or negative once unboxed as an int, with
 * the test inverted when Negated is set. Both the negated and the non-negated message come from
 * the same resource.
 */
using VALRELIO.Runtime.Validation;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Workflow.Common.Resources;
namespace VALRELIO.Workflow.Process.Validators
{
    public class ProcessEndUnitNotNullValidator : ValueValidator
    {
        /// <summary>
        /// 需要直接获取而不是通过name来获取参数
        /// </summary>
        private bool _needGetTarget;

        /// <summary>
        /// A null template makes the base class fall back to the default templates below.
        /// </summary>
        public ProcessEndUnitNotNullValidator()
            : this((string)null, false)
        {
        }

        public ProcessEndUnitNotNullValidator(bool needGetTarget)
            : this((string)null, needGetTarget)
        {
        }

        public ProcessEndUnitNotNullValidator(string messageTemplate)
            : this(messageTemplate, false)
        {
        }

        public ProcessEndUnitNotNullValidator(string messageTemplate, bool needGetTarget)
            : base(messageTemplate, null, false)
        {
            // The flag decides whether DoValidate tests currentTarget instead of objectToValidate.
            _needGetTarget = needGetTarget;
        }

        protected internal override void DoValidate(object objectToValidate, object currentTarget, ValidationURI validationUri, ValidationResults validationResults)
        {
            object feedObject = objectToValidate;
            if (_needGetTarget)
            {
                feedObject = currentTarget;
            }

            // The comparison parses as (value <= 0) != Negated. Value 0 with Negated false logs;
            // value 3 with Negated true also logs. The feed object must be a boxed Int32 for the
            // unboxing cast.
            if ((int)feedObject <= 0 != Negated)
            {
                // The message is formatted from objectToValidate even when currentTarget was the
                // value tested.
                LogValidationResult(validationResults, GetMessage(objectToValidate, validationUri), currentTarget, validationUri);
            }
        }

        protected override string DefaultNegatedMessageTemplate
        {
            get
            {
                return ProcessValidationResources.ProcessNonNullEndUnitDefaultMessageTemplate;
            }
        }

        protected override string DefaultNonNegatedMessageTemplate
        {
            get
            {
                return ProcessValidationResources.ProcessNonNullEndUnitDefaultMessageTemplate;
            }
        }
    }
}
