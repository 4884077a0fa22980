/*
 * Value-validator attribute that creates a ProcessEndUnitNotNullValidator from its needGetTarget
 * flag each time a validator is requested.
 */
using System;
using VALRELIO.Runtime.Validation;
using VALRELIO.Runtime.Validation.Validators;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 结束节点验证验证工厂
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method,
        AllowMultiple = true, Inherited = false)]
    public class ProcessEndUnitNotNullValidatorAttribute : ValueValidatorAttribute
    {
        /// <summary>
        /// False when the constructor argument is omitted.
        /// </summary>
        private Boolean _needGetTarget;

        /// <summary>
        /// 结束节点验证验证工厂构造
        /// </summary>
        public ProcessEndUnitNotNullValidatorAttribute(Boolean needGetTarget = false)
        {
            _needGetTarget = needGetTarget;
        }

        protected override Validator DoCreateValidator(Type targetType)
        {
            // Only needGetTarget is passed; the target type is unused.
            return new ProcessEndUnitNotNullValidator(_needGetTarget);
        }
    }
}
