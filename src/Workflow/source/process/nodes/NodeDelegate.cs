namespace VALRELIO.Workflow.Process
{
    /// <summary>
    /// 对容器中每个节点执行的操作
    /// </summary>
    public delegate void NodeDelegate(Node node);
}
