namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 字典校验的对象
    /// </summary>
    public enum DictionaryValidatorType
    {
        /// <summary>
        /// 校验键
        /// </summary>
        Key,
        /// <summary>
        /// 校验值
        /// </summary>
        Value,
        /// <summary>
        /// 校验键和值
        /// </summary>
        KeyAndValue
    }
}
