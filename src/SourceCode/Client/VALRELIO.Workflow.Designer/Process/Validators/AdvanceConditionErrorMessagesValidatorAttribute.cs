/*
 * Attribute that takes no settings and returns a new AdvanceConditionErrorMessagesValidator
 * whenever the validation framework asks for a validator.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 特殊节点类型验证工厂
    /// </summary>
    [AttributeUsage(AttributeTargets.Class|AttributeTargets.Property|AttributeTargets.Field
        |AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public sealed class AdvanceConditionErrorMessagesValidatorAttribute : ValidatorAttribute
    {
        /// <summary>
        /// 特殊节点类型验证工厂构造
        /// </summary>
        public AdvanceConditionErrorMessagesValidatorAttribute()
        {
        }


        /// <summary>
        /// The target type is ignored and no state is shared, so each call yields an independent
        /// validator.
        /// </summary>
        protected override Validator DoCreateValidator(Type targetType)
        {
            return new AdvanceConditionErrorMessagesValidator();
        }
    }
}
