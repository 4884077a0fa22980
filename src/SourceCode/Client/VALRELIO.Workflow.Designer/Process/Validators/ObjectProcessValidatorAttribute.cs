/*
 * Attribute that keeps a property key, a validator type, its parameters, a ruleset and a
 * needGetTarget flag. It passes all five to a new ObjectProcessValidator whenever the framework
 * asks for a validator, and the two-argument constructor chains to the full one.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 对象属性验证工厂
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field
        | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public sealed class ObjectProcessValidatorAttribute : ValidatorAttribute
    {
        /// <summary>
        /// Stored as given, with no null or format check.
        /// </summary>
        private string _propertyKey;
        private string _targetRuleset;
        private Type _validatorType;
        private object[] _param;
        private Boolean _needGetTarget;

        /// <summary>
        /// 对象属性验证工厂构造
        /// </summary>
        public ObjectProcessValidatorAttribute(string propertyKey, Type validatorType)
            : this(propertyKey, validatorType, null, "")
        {
            
        }

        /// <summary>
        /// 对象属性验证工厂构造
        /// </summary>
        /// <param name="propertyKey">ruleset:属性名</param>
        /// <param name="validatorType">要执行的验证类型</param>
        /// <param name="param">参数集</param>
        /// <param name="targetRuleset">要执行的规则集上下文</param>
        public ObjectProcessValidatorAttribute(string propertyKey, Type validatorType, object[] param
            , string targetRuleset = "", Boolean needGetTarget = false)
        {
            // Only the ruleset is null-checked. The two-argument constructor passes an empty
            // string, null parameters and needGetTarget false.
            if (targetRuleset == null) throw new ArgumentNullException("targetRuleset");

            _propertyKey = propertyKey;
            _validatorType = validatorType;
            _param = param;
            _targetRuleset = targetRuleset;
            _needGetTarget = needGetTarget;
        }


        protected override Validator DoCreateValidator(Type targetType)
        {
            // Each call builds a fresh validator from the stored settings; the target type is not
            // used.
            return new ObjectProcessValidator(_propertyKey, _validatorType, _param, _targetRuleset, _needGetTarget);
        }
    }
}
