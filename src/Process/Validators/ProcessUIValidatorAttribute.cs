/*
 * Attribute that, on a class, method, property or field, makes the validation framework build a
 * ProcessUIValidator, passing along the needGetTarget flag given to the constructor. It may be
 * applied several times to one member.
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
    /// 流程配置UI校验
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class ProcessUIValidatorAttribute : ValidatorAttribute
    {
        private bool _needGetTarget = false;

        public ProcessUIValidatorAttribute(bool needGetTarget=false)
        {
            _needGetTarget = needGetTarget;
        }

        protected override Validator DoCreateValidator(Type targetType)
        {
            return new ProcessUIValidator(_needGetTarget);
        }
    }
}
