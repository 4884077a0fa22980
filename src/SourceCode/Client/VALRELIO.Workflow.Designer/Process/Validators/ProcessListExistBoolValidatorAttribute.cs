/*
 * Attribute that records a property key, an existBool flag and needGetTarget. It passes them in
 * that order to a new ProcessListExistBoolValidator whenever one is created.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 必须包含验证工厂
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field
        | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public sealed class ProcessListExistBoolValidatorAttribute : ValidatorAttribute
    {
        private string _propertyKey;
        private Boolean _existBool;
        private Boolean _needGetTarget;

        /// <summary>
        /// 必须包含验证工厂构造
        /// </summary>
        public ProcessListExistBoolValidatorAttribute(string propertyKey, Boolean existBool, Boolean needGetTarget = false)
        {
            // No argument is checked, so a null key is stored and handed on as is.
            _propertyKey = propertyKey;
            _existBool = existBool;
            _needGetTarget = needGetTarget;
        }


        protected override Validator DoCreateValidator(Type targetType)
        {
            // The target type plays no part in the validator built.
            return new ProcessListExistBoolValidator(_propertyKey, _existBool, _needGetTarget);
        }
    }
}
