/*
 * Attribute that stores dictionary-validation settings and hands them to a new
 * ObjectDictionaryValidator whenever one is created. All three constructors end in the one that
 * takes the dictionary type, and DictionaryValidatorType.Value is used when none is given.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;
namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 公式验证工厂
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field
        | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public sealed class ObjectDictionaryValidatorAttribute : ValidatorAttribute
    {
        private string _targetRuleset;
        private Type _validatorType;
        private object[] _param;
        private DictionaryValidatorType _dictionaryType;
        private Boolean _needGetTarget;

        /// <summary>
        /// 公式验证工厂构造
        /// </summary>
        public ObjectDictionaryValidatorAttribute(Type validatorType, object[] param = null, Boolean needGetTarget = false, string targetRuleset = "")
            : this(DictionaryValidatorType.Value, validatorType, param, needGetTarget, targetRuleset)
        {
        }

        /// <summary>
        /// With no arguments the settings are: Value type, no validator type, no parameters,
        /// needGetTarget false and an empty ruleset.
        /// </summary>
        public ObjectDictionaryValidatorAttribute()
            : this(DictionaryValidatorType.Value, null, null, false, "")
        {

        }


        public ObjectDictionaryValidatorAttribute(DictionaryValidatorType dictionaryType, Type validatorType = null,
            object[] param = null, Boolean needGetTarget = false, string targetRuleset = "")
        {
            // Null is rejected, but an empty string is accepted and is the default.
            if (targetRuleset == null) throw new ArgumentNullException("targetRuleset");

            _dictionaryType = dictionaryType;
            _validatorType = validatorType;
            _param = param;
            _targetRuleset = targetRuleset;
            _needGetTarget = needGetTarget;
        }


        protected override Validator DoCreateValidator(Type targetType)
        {
            // The ruleset and needGetTarget are passed in the reverse of the constructors'
            // parameter order; keep this mapping when adding parameters.
            return new ObjectDictionaryValidator(_dictionaryType, _validatorType, _param, _targetRuleset, _needGetTarget);
        }
    }
}
