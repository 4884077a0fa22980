using VALRELIO.Runtime.Validation.Reflection;

namespace VALRELIO.Runtime.Validation
{
    /// <summary>
    /// 生成校验结果的标记路径
    /// </summary>
    public interface IValidationResultKeyCreator
    {
        /// <param name="value">属性所属的对象</param>
        /// <param name="member">属性</param>
        /// <param name="target">对象</param>
        /// <param name="type">属性的声明类型</param>
        /// <param name="memberName">属性名</param>
        ValidationURI CreateKey(object value, IMember member, object target, IType type, string memberName);
    }
}
