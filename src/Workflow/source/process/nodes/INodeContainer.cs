/*
 * Contract for an object that holds nodes in a dictionary keyed by string and offers a typed
 * lookup of a node by ID.
 */
using System;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process
{
    /// <summary>
    /// 节点容器
    /// </summary>
    public interface INodeContainer
    {
        ProcessDictionary<String, Node> Nodes { get; }

        /// <summary>
        /// 获取指定ID的节点
        /// </summary>
        T TryGetNodeByID<T>(String id, Boolean includeNodes = true) where T : Node;
    }
}
