/*
 * Reports a validation result when an AdvanceRule has a non-empty advance condition other than
 * "true" but carries no error messages. The framework calls DoValidate with the rule as
 * currentTarget, and the logged message comes from DefaultMessageTemplate through GetMessage.
 */
using System;
using VALRELIO.Runtime.Validation;
using VALRELIO.Runtime.Validation.Resources;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Common.Resources;

namespace VALRELIO.Workflow.Process.Validators
{
    public class AdvanceConditionErrorMessagesValidator : Validator
    {
        public AdvanceConditionErrorMessagesValidator()
            : base(null, null)
        {

        }

        /// <summary>
        /// 高级条件不为true时必须配置错误信息
        /// </summary>
        /// <param name="objectToValidate"></param>
        /// <param name="currentTarget"></param>
        /// <param name="validationUri"></param>
        /// <param name="validationResults"></param>
        protected internal override void DoValidate(object objectToValidate, 
            object currentTarget, ValidationURI validationUri, ValidationResults validationResults)
        {
            object tmpValue = currentTarget;//校验对象
            // The check reads currentTarget, not objectToValidate, and any other target type
            // produces no result.
            if (!(tmpValue is AdvanceRule))
            {
                return;
            }
            AdvanceRule tmpAdvanceRule = tmpValue as AdvanceRule;

            // A null or empty condition is not checked at all. Example: the condition "TRUE"
            // returns at the next test, while "x > 1" with an empty ErrorMessages.Values logs one
            // result.
            if (tmpAdvanceRule != null && !string.IsNullOrEmpty(tmpAdvanceRule.AdvanceCondition.Value))
            {
                if (tmpAdvanceRule.AdvanceCondition.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                if (tmpAdvanceRule.ErrorMessages == null ||
                    tmpAdvanceRule.ErrorMessages.Values == null || 
                    tmpAdvanceRule.ErrorMessages.Values.Count == 0)
                {
                    LogValidationResult(validationResults, GetMessage(objectToValidate, validationUri), currentTarget, validationUri);// 校验是否达到期望值
                }
            }
        }

        protected override string DefaultMessageTemplate
        {
            get { return ProcessValidationResources.ProcessRuleAdvanceConditionErrorMessages; }
        }
    }
}
