/*
 * Attribute whose only setting, needGetTarget, goes to a new ProcessPropertyRepeatValidator on
 * every request for a validator.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 列表属性重复性验证工厂
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field
        | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public class ProcessPropertyRepeatValidatorAttribute : ValidatorAttribute
    {
        private Boolean _needGetTarget;

        /// <summary>
        /// 列表属性重复性验证工厂构造
        /// </summary>
        public ProcessPropertyRepeatValidatorAttribute(Boolean needGetTarget = false)
        {
            // Defaults to false.
            _needGetTarget = needGetTarget;
        }


        protected override Validator DoCreateValidator(Type targetType)
        {
            // The target type passed in is not used.
            return new ProcessPropertyRepeatValidator(_needGetTarget);
        }
    }
}
