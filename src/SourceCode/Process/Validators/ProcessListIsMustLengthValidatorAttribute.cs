/*
 * Attribute that holds a check type, a minimum and a maximum length, and a needGetTarget flag. It
 * passes them unchanged to a new ProcessListMustLengthRangValidator each time one is created. The
 * two shorter constructors chain to the full one and use their single length for both bounds.
 */
using System;
using VALRELIO.Runtime.Validation.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 列表长度区间验证器
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field
        | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public sealed class ProcessListMustLengthRangValidatorAttribute : ValidatorAttribute
    {
        /// <summary>
        /// MustLengthType.Base when built from a length alone.
        /// </summary>
        private MustLengthType _mustLengthType;
        /// <summary>
        /// Equal to _iMaxLength unless the four-argument constructor was used; for example, (3)
        /// stores Base, 3 and 3.
        /// </summary>
        private int _iMinLength; 
        private int _iMaxLength;
        private bool _needGetTarget;

        /// <summary>
        /// 列表长度区间验证器构造
        /// </summary>
        /// <param name="iMinLength">最小长度值或者固定长度值</param>
        /// <param name="needGetTarget">是否取上下文对象标志位</param>
        public ProcessListMustLengthRangValidatorAttribute(int iMinLength, Boolean needGetTarget = false)
            : this(MustLengthType.Base, iMinLength, iMinLength, needGetTarget)
        {
        }

        /// <summary>
        /// 列表长度区间验证器构造
        /// </summary>
        /// <param name="mustLengthType">检验类型</param>
        /// <param name="iMinLength">最小长度值或者固定长度值</param>
        /// <param name="needGetTarget">是否取上下文对象标志位</param>
        public ProcessListMustLengthRangValidatorAttribute(MustLengthType mustLengthType, int iMinLength, Boolean needGetTarget = false)
            : this(mustLengthType, iMinLength, iMinLength, needGetTarget)
        {
        }

        /// <summary>
        /// 列表长度区间验证器构造
        /// </summary>
        /// <param name="mustLengthType">检验类型</param>
        /// <param name="iMinLength">最小长度值或者固定长度值</param>
        /// <param name="needGetTarget">是否取上下文对象标志位</param>
        public ProcessListMustLengthRangValidatorAttribute(MustLengthType mustLengthType, int iMinLength, int iMaxLength, Boolean needGetTarget = false)
        {
            // Nothing checks that the minimum is at most the maximum or that either is
            // non-negative, so (Base, 5, 2) stores 5 and 2 as given.
            _mustLengthType = mustLengthType;
            _iMinLength = iMinLength;
            _iMaxLength = iMaxLength;
            _needGetTarget = needGetTarget;
        }
        
        protected override Validator DoCreateValidator(Type targetType)
        {
            // Passed in declaration order; the target type is unused.
            return new ProcessListMustLengthRangValidator(_mustLengthType, _iMinLength, _iMaxLength, _needGetTarget);
        }
    }
}
