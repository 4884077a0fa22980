/*
 * Attribute that creates a ProcessSingnalNotInListValidator from its needGetTarget flag on each
 * request, ignoring the target type.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Process.Validators
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field
        | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public class ProcessSingnalNotInListValidatorAttribute : ValidatorAttribute
    {
        private Boolean _needGetTarget;

        /// <summary>
        /// 信号节点不在列表中验证工厂构造
        /// </summary>
        public ProcessSingnalNotInListValidatorAttribute(Boolean needGetTarget = false)
        {
            // Stored once at construction and reused for every validator created.
            _needGetTarget = needGetTarget;
        }


        protected override Validator DoCreateValidator(Type targetType)
        {
            return new ProcessSingnalNotInListValidator(_needGetTarget);
        }
    }
}
