/*
 * Value-validator attribute that builds a ProcessNotNullOrEmptyValidator from its needGetTarget
 * flag and the Negated setting inherited from ValueValidatorAttribute.
 */
using System;
using VALRELIO.Runtime.Validation;
using VALRELIO.Runtime.Validation.Validators;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 不能为空验证工厂
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method,
        AllowMultiple = true, Inherited = false)]
    public class ProcessNotNullOrEmptyValidatorAttribute : ValueValidatorAttribute
    {
        private Boolean _needGetTarget;

        /// <summary>
        /// 不能为空验证工厂构造
        /// </summary>
        public ProcessNotNullOrEmptyValidatorAttribute(Boolean needGetTarget = false)
        {
            _needGetTarget = needGetTarget;
        }

        protected override Validator DoCreateValidator(Type targetType)
        {
            // Negated is read when the validator is created, so the validator gets whatever value
            // it holds at that moment.
            return new ProcessNotNullOrEmptyValidator(_needGetTarget, Negated);
        }
    }
}
