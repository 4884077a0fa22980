namespace VALRELIO.Runtime.Validation.Reflection
{
    /// <summary>
    /// 类型的成员
    /// </summary>
    public interface IMember
    {
    }
}
