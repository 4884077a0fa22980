/*
 * Minimal type description that exposes only a full name.
 */
namespace VALRELIO.Runtime.Validation.Reflection
{
    /// <summary>
    /// 类型
    /// </summary>
    public interface IType
    {
        string FullName { get; }
    }
}
