namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 数量校验的对象
    /// </summary>
    public enum MustLengthType
    {
        /// <summary>
        /// 集合本身的数量
        /// </summary>
        Base,
        /// <summary>
        /// 输入流的数量
        /// </summary>
        InputFlow,
        /// <summary>
        /// 输出流的数量
        /// </summary>
        OutputFlow
    }
}
