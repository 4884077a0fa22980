namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 两个属性是否为空的校验前提
    /// </summary>
    public enum SameNullOrNotNullThen
    {
        /// <summary>
        /// 总是校验
        /// </summary>
        AllPropertyThen,
        /// <summary>
        /// 前一属性为空时才校验
        /// </summary>
        FormerPropertyNullThen,
        /// <summary>
        /// 前一属性不为空时才校验
        /// </summary>
        FormerPropertyNotNullThen
    }
}
