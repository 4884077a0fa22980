/*
 * Generic base that adds only a type parameter. It passes the template and tag to Validator and
 * adds no behavior of its own.
 */
namespace VALRELIO.Runtime.Validation
{
    /// <summary>
    /// 校验 T 类型对象的校验器
    /// </summary>
    public abstract class Validator<T> : Validator
    {
        protected Validator(string messageTemplate, string tag)
            : base(messageTemplate, tag)
        {
        }
    }
}
