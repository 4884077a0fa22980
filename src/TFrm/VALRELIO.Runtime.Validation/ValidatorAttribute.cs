using System;

namespace VALRELIO.Runtime.Validation
{
    /// <summary>
    /// 校验器特性：标在属性上，由 ValidationFactory 生成对应的校验器
    /// </summary>
    public abstract class ValidatorAttribute : Attribute
    {
        /// <summary>
        /// 生成校验器
        /// </summary>
        /// <param name="targetType">被校验的类型</param>
        protected abstract Validator DoCreateValidator(Type targetType);

        internal Validator CreateValidator(Type targetType)
        {
            return DoCreateValidator(targetType);
        }
    }
}
