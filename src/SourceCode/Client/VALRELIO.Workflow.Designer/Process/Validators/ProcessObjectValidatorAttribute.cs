/*
 * Attribute that passes a ruleset name and needGetTarget to a new ProcessObjectValidator each time
 * a validator is requested. The task classes apply it with ("", false) to their handler
 * properties.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 对象验证验证工厂
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field
        | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public sealed class ProcessObjectValidatorAttribute : ValidatorAttribute
    {
        private string _targetRuleset;
        private Boolean _needGetTarget;

        /// <summary>
        /// 对象验证验证工厂构造
        /// </summary>
        public ProcessObjectValidatorAttribute(string targetRuleset = ""
            , Boolean needGetTarget = false)
        {
            // Null is rejected; the empty default is accepted.
            if (targetRuleset == null) throw new ArgumentNullException("targetRuleset");
            
            _targetRuleset = targetRuleset;
            _needGetTarget = needGetTarget;
        }


        protected override Validator DoCreateValidator(Type targetType)
        {
            return new ProcessObjectValidator(_targetRuleset, _needGetTarget);
        }
    }
}
