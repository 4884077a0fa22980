/*
 * Runs the validator that ValidationFactory builds for the inspected value's runtime type and the
 * configured ruleset, writing any results into the caller's ValidationResults under the same URI.
 * The inspected value is objectToValidate, or currentTarget when needGetTarget is set; null is
 * skipped with no result.
 */
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Process.Validators
{
    public class ProcessObjectValidator : Validator
    {
        #region 构造器
        /// <summary>
        /// With no ruleset given, an empty ruleset name is passed on to ValidationFactory.
        /// </summary>
        public ProcessObjectValidator()
            : this(string.Empty, false)
        {
        }

        public ProcessObjectValidator(bool needGetTarget)
            : this(string.Empty, needGetTarget)
        {
        }

        public ProcessObjectValidator(string ruleset)
            : this(ruleset, false)
        {
        }

        public ProcessObjectValidator(string ruleset, bool needGetTarget)
            : base(null, null)
        {
            _ruleSet = ruleset;

            _needGetTarget = needGetTarget;
        }
        #endregion
        private string _ruleSet;

        private bool _needGetTarget;

        protected internal override void DoValidate(
                                                    object objectToValidate,
                                                    object currentTarget,
                                                    ValidationURI validationUri,
                                                    ValidationResults validationResults)
        {
            object objValidate = objectToValidate;

            if (this._needGetTarget)
            {
                objValidate = currentTarget;
            }

            if (objValidate != null)
            {
                // The runtime type, not the declared one, picks the validator, so a derived object
                // gets the validator built for its own type.
                var objType = objValidate.GetType();

               var subValidator = ValidationFactory.CreateValidator(objType, _ruleSet);

               subValidator.Validate(objValidate, validationUri, validationResults);
                
            }
        }

        /// <summary>
        /// This validator logs nothing itself, so its own template is empty.
        /// </summary>
        protected override string DefaultMessageTemplate
        {
            get { return ""; }
        }
    }
}
