/*
 * Attribute that records two property keys, a SameNullOrNotNullType, a SameNullOrNotNullThen
 * choice and a needGetTarget flag. It hands them unchanged to a new SameNullOrNotNullValidator
 * whenever the framework asks for a validator. It may be applied several times to one class,
 * method, property or field, and it is not inherited.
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
    /// 配置单属性非空或空校验：其中一个属性为null，另一个也要为null，下层属性默认不为NULL，若下层属性不为空直接报错
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public sealed class SameNullOrNotNullValidatorAttribute : ValidatorAttribute
    {
        /// <summary>
        /// These fields only hold the constructor arguments until DoCreateValidator reads them.
        /// </summary>
        private string _propertyKey0;
        private string _propertyKey1;
        private SameNullOrNotNullType _sameNullOrNotNullType;
        private SameNullOrNotNullThen _sameNullOrNotNullThen;
        private bool _needGetTarget = false;

        /// <summary>
        /// propertyKey1如果为空，则 propertyKey0 有值校验允许propertyKey1有值
        /// </summary>
        /// <param name="propertyKey0"></param>
        /// <param name="propertyKey1"></param>
        public SameNullOrNotNullValidatorAttribute(string propertyKey0, string propertyKey1, SameNullOrNotNullType sameNullOrNotNullType, SameNullOrNotNullThen sameNullOrNotNullThen = SameNullOrNotNullThen.AllPropertyThen, bool needGetTarget = false)
        {
            this._propertyKey0 = propertyKey0;
            this._propertyKey1 = propertyKey1;
            this._sameNullOrNotNullType = sameNullOrNotNullType;
            // When omitted, the then-choice defaults to AllPropertyThen and needGetTarget to
            // false.
            this._sameNullOrNotNullThen = sameNullOrNotNullThen;
            _needGetTarget = needGetTarget;
        }

        protected override Validator DoCreateValidator(Type targetType)
        {
            // Each call creates a fresh validator from the same stored settings.
            return new SameNullOrNotNullValidator(_propertyKey0, _propertyKey1, _sameNullOrNotNullType, _sameNullOrNotNullThen, _needGetTarget);
        }
    }
}
