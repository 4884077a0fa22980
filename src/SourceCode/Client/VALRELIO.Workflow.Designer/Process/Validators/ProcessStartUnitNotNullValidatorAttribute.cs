/*
 * Value-validator attribute that builds a ProcessStartUnitNotNullValidator from needGetTarget
 * alone on each request.
 */
using System;
using VALRELIO.Runtime.Validation;
using VALRELIO.Runtime.Validation.Validators;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 开始节点验证验证工厂
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method,
        AllowMultiple = true, Inherited = false)]
    public class ProcessStartUnitNotNullValidatorAttribute : ValueValidatorAttribute
    {
        private Boolean _needGetTarget;

        /// <summary>
        /// 开始节点验证验证
        /// </summary>
        public ProcessStartUnitNotNullValidatorAttribute(Boolean needGetTarget = false)
        {
            // False when the argument is omitted.
            _needGetTarget = needGetTarget;
        }

        protected override Validator DoCreateValidator(Type targetType)
        {
            // The target type is ignored, and nothing but needGetTarget reaches the validator.
            return new ProcessStartUnitNotNullValidator(_needGetTarget);
        }
    }
}
