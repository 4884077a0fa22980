namespace VALRELIO.Workflow.Process.Parsers
{
    /// <summary>
    /// 节点容器解析器
    /// </summary>
    public interface INodeContainerParser
    {
        /// <summary>
        /// 是否解析、保存子节点
        /// </summary>
        bool IncludeNodes { get; set; }
    }
}
