/*
 * Attribute that passes a ruleset name and needGetTarget to a new ProcessListValidator each time
 * one is requested. The constructor without a ruleset supplies string.Empty.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 列表自身验证工厂（验证嵌套模型）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field
        | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public sealed class ProcessListValidatorAttribute : ValidatorAttribute
    {
        private string _targetRuleset;
        private Boolean _needGetTarget;

        /// <summary>
        /// 列表自身验证工厂构造（验证嵌套模型）
        /// </summary>
        public ProcessListValidatorAttribute(Boolean needGetTarget = false)
            : this(string.Empty, needGetTarget)
        {
        }

        /// <summary>
        /// 列表自身验证工厂构造（验证嵌套模型）
        /// </summary>
        /// <param name="targetRuleset">要执行的规则集上下文</param>
        public ProcessListValidatorAttribute(string targetRuleset, Boolean needGetTarget = false)
        {
            // An empty ruleset is allowed and is what the shorter constructor passes; only null
            // throws.
            if (targetRuleset == null) throw new ArgumentNullException("targetRuleset");
            _targetRuleset = targetRuleset;
            _needGetTarget = needGetTarget;
        }


        protected override Validator DoCreateValidator(Type targetType)
        {
            // Arguments follow the stored order, ruleset first and then needGetTarget; targetType
            // is unused.
            return new ProcessListValidator(_targetRuleset, _needGetTarget);
        }
    }
}
