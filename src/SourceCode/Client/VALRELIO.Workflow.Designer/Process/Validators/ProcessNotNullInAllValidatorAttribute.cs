/*
 * Attribute that keeps a set of property keys plus negated and needGetTarget flags. It hands all
 * three to a new ProcessNotNullInAllValidator whenever a validator is created.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 全属性不能为空验证工厂
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field
        | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public class ProcessNotNullInAllValidatorAttribute : ValidatorAttribute
    {
        private string[] _propertyKeys;
        /// <summary>
        /// Set from the constructor argument and false by default.
        /// </summary>
        private bool _negated;
        private Boolean _needGetTarget;

        /// <summary>
        /// 全属性不能为空验证工厂构造
        /// </summary>
        /// <param name="propertyKeys">属性列表</param>
        public ProcessNotNullInAllValidatorAttribute(string[] propertyKeys, bool negated = false, Boolean needGetTarget = false)
        {
            // The keys array is kept by reference and is not checked for null.
            _propertyKeys = propertyKeys;
            _negated = negated;
            _needGetTarget = needGetTarget;
        }

        protected override Validator DoCreateValidator(Type targetType)
        {
            return new ProcessNotNullInAllValidator(_propertyKeys, _negated, _needGetTarget);
        }
    }
}
