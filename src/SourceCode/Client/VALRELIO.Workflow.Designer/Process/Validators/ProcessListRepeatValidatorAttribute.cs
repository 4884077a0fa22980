/*
 * Attribute that keeps an array of property keys and a needGetTarget flag for a new
 * ProcessListRepeatValidator created on each request. The single-key constructor wraps its key in
 * a one-element array.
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
    public sealed class ProcessListRepeatValidatorAttribute : ValidatorAttribute
    {
        private string[] _propertyKeys;
        private Boolean _needGetTarget;

        /// <summary>
        /// 列表属性重复性验证工厂构造
        /// </summary>
        public ProcessListRepeatValidatorAttribute(string propertyKey, Boolean needGetTarget = false)
            : this(new string[] { propertyKey }, needGetTarget)
        {
        }

        /// <summary>
        /// 列表属性重复性验证工厂构造
        /// </summary>
        public ProcessListRepeatValidatorAttribute(string[] propertyKeys, Boolean needGetTarget = false)
        {
            // The array is stored as passed, not copied. With the single-key form, "Name" becomes
            // { "Name" } and a null key becomes an array holding one null.
            _propertyKeys = propertyKeys;
            _needGetTarget = needGetTarget;
        }


        protected override Validator DoCreateValidator(Type targetType)
        {
            return new ProcessListRepeatValidator(_propertyKeys, _needGetTarget);
        }
    }
}
