/*
 * Base for all validators. Subclasses implement DoValidate and record failures through
 * LogValidationResult, and the public Validate overloads start a run. Messages come from
 * GetMessage, which takes the constructor's template if one was given and otherwise the subclass's
 * default template.
 */
using System;

namespace VALRELIO.Runtime.Validation
{
    /// <summary>
    /// 校验器基类：校验一个对象，把不通过的结果记入 ValidationResults
    /// </summary>
    public abstract class Validator
    {
        /// <summary>
        /// Null means the subclass default template is used.
        /// </summary>
        private string _messageTemplate;

        protected Validator(string messageTemplate, string tag)
        {
            _messageTemplate = messageTemplate;
        }

        /// <summary>
        /// 校验对象
        /// </summary>
        /// <param name="objectToValidate">待校验的对象</param>
        /// <param name="currentTarget">当前校验的对象，即ValidatorUri最后一级能找到的对象</param>
        /// <param name="validationUri">待校验对象的ValidationURI</param>
        /// <param name="validationResults">校验结果</param>
        protected internal abstract void DoValidate(object objectToValidate, object currentTarget, ValidationURI validationUri, ValidationResults validationResults);

        /// <summary>
        /// 未指定提示模板时使用的模板
        /// </summary>
        protected abstract string DefaultMessageTemplate { get; }

        /// <summary>
        /// 校验对象，返回校验结果
        /// </summary>
        public ValidationResults Validate(object target)
        {
            // Each call gets a fresh result set and starts with a null URI.
            ValidationResults results = new ValidationResults();
            Validate(target, null, results);
            return results;
        }

        /// <summary>
        /// 校验对象，结果记入 validationResults
        /// </summary>
        public void Validate(object target, ValidationURI validationUri, ValidationResults validationResults)
        {
            // At the top level the target is both the object and the current target.
            DoValidate(target, target, validationUri, validationResults);
        }

        /// <summary>
        /// 记录一条校验结果
        /// </summary>
        protected void LogValidationResult(ValidationResults validationResults, string message, object target, ValidationURI validationUri)
        {
            validationResults.AddResult(new ValidationResult(message, validationUri));
        }

        /// <summary>
        /// 用提示模板和参数生成提示信息
        /// </summary>
        protected string GetMessage(object objectToValidate, ValidationURI validationUri, params string[] args)
        {
            // Template choice runs from the explicit template, to DefaultMessageTemplate, to the
            // empty string. Every placeholder must have an argument, or string.Format throws
            // FormatException. For example, "{2}的数量不能多于{1}" with "1", "3", "开始节点" gives
            // "开始节点的数量不能多于3".
            return string.Format(_messageTemplate ?? DefaultMessageTemplate ?? string.Empty, args);
        }
    }
}
