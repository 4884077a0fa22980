/*
 * Attribute that stores an integer and a needGetTarget flag and passes both to a new
 * ProcessSingnalRepeatValidator every time a validator is created.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 系列节点重复性验证工厂
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field
        | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public class ProcessSingnalRepeatValidatorAttribute : ValidatorAttribute
    {
        private int _iSystemNum; //代替时间差，系统间隔
        private Boolean _needGetTarget;

        /// <summary>
        /// 系列节点重复性验证工厂构造
        /// </summary>
        public ProcessSingnalRepeatValidatorAttribute(int iSystemNum, Boolean needGetTarget = false)
        {
            // The integer is kept as given, with no range check, so zero or negative values pass
            // through unchanged.
            _iSystemNum = iSystemNum;
            _needGetTarget = needGetTarget;
        }


        protected override Validator DoCreateValidator(Type targetType)
        {
            return new ProcessSingnalRepeatValidator(_iSystemNum, _needGetTarget);
        }
    }
}
