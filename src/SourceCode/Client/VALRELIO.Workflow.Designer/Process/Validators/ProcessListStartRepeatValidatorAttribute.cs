/*
 * Attribute whose only setting is needGetTarget, passed to a new ProcessListStartRepeatValidator
 * each time a validator is created.
 */
using System;
using VALRELIO.Runtime.Validation;
using VALRELIO.Runtime.Validation.Validators;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 列表元素名称重复性验证
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method,
         AllowMultiple = true, Inherited = false)]
    public class ProcessListStartRepeatValidatorAttribute : ValidatorAttribute
    {
        private Boolean _needGetTarget;

        /// <summary>
        /// 列表元素名称重复性验证
        /// </summary>
        public ProcessListStartRepeatValidatorAttribute(Boolean needGetTarget = false) 
        {
            // False unless the caller sets it.
            _needGetTarget = needGetTarget;
        }

        protected override Validator DoCreateValidator(Type targetType)
        {
            // The target type argument is ignored.
            return new ProcessListStartRepeatValidator(_needGetTarget);
        }
    }
}
