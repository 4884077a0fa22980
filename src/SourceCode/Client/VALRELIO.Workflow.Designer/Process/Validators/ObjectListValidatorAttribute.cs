/*
 * Attribute holding a validator type, its parameters, a ruleset and a needGetTarget flag. All four
 * are passed unchanged to a new ObjectListValidator each time a validator is created.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 列表中对象验证工厂
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field
        | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public sealed class ObjectListValidatorAttribute : ValidatorAttribute
    {
        private string _targetRuleset;
        private Type _validatorType;
        private object[] _param;
        private Boolean _needGetTarget;

        /// <summary>
        /// 列表中对象验证工厂构造
        /// </summary>
        public ObjectListValidatorAttribute(Type validatorType, object[] param = null, 
            string targetRuleset = "", Boolean needGetTarget = false)
        {
            // Null throws ArgumentNullException; the default is an empty string.
            if (targetRuleset == null) throw new ArgumentNullException("targetRuleset");

            _validatorType = validatorType;
            _param = param;
            _targetRuleset = targetRuleset;
            _needGetTarget = needGetTarget;
        }


        protected override Validator DoCreateValidator(Type targetType)
        {
            // Arguments follow the constructor's order: type, parameters, ruleset, then
            // needGetTarget.
            return new ObjectListValidator(_validatorType, _param, _targetRuleset, _needGetTarget);
        }
    }
}
