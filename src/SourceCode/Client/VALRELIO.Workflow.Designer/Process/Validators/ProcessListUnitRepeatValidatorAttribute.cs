/*
 * Attribute that stores the bInput and needGetTarget flags and passes both, in that order, to a
 * new ProcessListUnitRepeatValidator on each request.
 */
using System;
using VALRELIO.Runtime.Validation;
using VALRELIO.Runtime.Validation.Validators;

namespace VALRELIO.Workflow.Process.Validators
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public class ProcessListUnitRepeatValidatorAttribute : ValidatorAttribute
    {
        private Boolean _bInput;
        private Boolean _needGetTarget;

        /// <summary>
        /// bInput is required; needGetTarget defaults to false.
        /// </summary>
        public ProcessListUnitRepeatValidatorAttribute(Boolean bInput, Boolean needGetTarget = false)
        {
            _bInput = bInput;
            _needGetTarget = needGetTarget;
        }

        protected override Validator DoCreateValidator(Type targetType)
        {
            return new ProcessListUnitRepeatValidator(_bInput, _needGetTarget);
        }
    }
}
