/*
 * Attribute that stores two property keys, a SameValueType, a nullIsSame flag and a needGetTarget
 * flag. It passes them unchanged to a new SameValueOrNotValidator each time the framework creates
 * a validator. It can be repeated on one member and is not inherited.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;
using VALRELIO.Runtime.Validation.Reflection;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Common.Resources;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 配置相等或不相等校验：包含2个属性
    /// 指定属性值为第一个不为空的属性值
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public sealed class SameValueOrNotValidatorAttribute : ValidatorAttribute
    {
        private string _propertyKey0;
        private string _propertyKey1;
        private SameValueType _sameValueType;
        private bool _nullIsSame;
        private bool _needGetTarget = false;

        /// <summary>
        /// By default the check uses SameValueType.Same, nullIsSame is true and needGetTarget is
        /// false.
        /// </summary>
        public SameValueOrNotValidatorAttribute(string propertyKey0, string propertyKey1, SameValueType sameValueType = SameValueType.Same, bool nullIsSame = true, bool needGetTarget = false)
        {
            this._propertyKey0 = propertyKey0;
            this._propertyKey1 = propertyKey1;
            this._sameValueType = sameValueType;
            this._nullIsSame = nullIsSame;
            _needGetTarget = needGetTarget;
        }

        protected override Validator DoCreateValidator(Type targetType)
        {
            return new SameValueOrNotValidator(_propertyKey0, _propertyKey1, _sameValueType, _nullIsSame, _needGetTarget);
        }
    }
}
