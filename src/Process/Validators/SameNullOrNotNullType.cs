namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 两个属性是否为空的校验方式
    /// </summary>
    public enum SameNullOrNotNullType
    {
        /// <summary>
        /// 都不为空
        /// </summary>
        AllNotNull,
        /// <summary>
        /// 都为空
        /// </summary>
        AllNull,
        /// <summary>
        /// 有且只有一个不为空
        /// </summary>
        Mutex,
        /// <summary>
        /// 同时为空或同时不为空
        /// </summary>
        NullOrNotNull
    }
}
