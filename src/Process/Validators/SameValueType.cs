namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 两个属性值的比较方式
    /// </summary>
    public enum SameValueType
    {
        /// <summary>
        /// 必须相同
        /// </summary>
        Same,
        /// <summary>
        /// 不能相同
        /// </summary>
        NotSame
    }
}
