namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 流程校验的场合
    /// </summary>
    public enum ProcessValidationType
    {
        /// <summary>
        /// 系统校验（保存、检查）
        /// </summary>
        System,
        /// <summary>
        /// 新建节点
        /// </summary>
        New,
        /// <summary>
        /// 删除节点
        /// </summary>
        Remove,
        /// <summary>
        /// 更新流程图
        /// </summary>
        UpdateChart,
        /// <summary>
        /// 保存节点属性对话框
        /// </summary>
        SaveProcessDialog
    }
}
