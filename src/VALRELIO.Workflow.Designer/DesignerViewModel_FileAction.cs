/*
 * Keeps the designer's drawn shapes and the process model in step, and gives plugins a say at each
 * edit. Before a shape is added or deleted, its node or line type string selects a
 * GetPluginHaveDone call with before-add or before-delete keys. GetNodeByShapeType uses the
 * changed keys and builds the matching process object itself when the plugin returns false.
 * UpdateSubRelation walks the page shapes and uses TryGetNodeContainer to move each process object
 * into the root process or into the Range of its parent SubProcess, reassigning a container's
 * StartEvent when a start marker leaves. The last region caches initial XML per element name in
 * DicNodeInitXml and reads one-shot template or activity text from an Element's Other fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Gatewaies;
using VALRELIO.Workflow.Process.Parsers;
using VALRELIO.Workflow.Process.Serializers;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Validators; 
using VALRELIO.Workflow.Chart.Diagrams.UI; 
using VALRELIO.Workflow.Chart.Diagrams; 

namespace VALRELIO.Workflow.Designer
{
    public partial class DesignerViewModel : DesignerBaseViewModel
    {
        /// <summary>
        /// 允许在图形绘制区编辑前事件
        /// </summary>
        /// <param name="addShape"></param>
        /// <param name="addRef"></param>
        public void BeforeCollectionAdd(object addShape, object[] addRef)
        {
            // The hook returns at once while no flow chart is loaded, so plugins are only asked
            // about edits to an open document.
            if (AppStatic.FlowChartObject == null)
            {
                return;
            }

            // Only node shapes and connector shapes reach a plugin; any other object returns here
            // with no call.
            if (addShape is FlowChartNodeBase)
            {
                FlowChartNodeBase node = addShape as FlowChartNodeBase;

                // On add, StartEvent is the one node type that skips the plugin. Every other
                // listed type, and any unlisted type, calls GetPluginHaveDone with the same three
                // before-add keys, differing only in the type string passed.
                if (node.FlowNodeType == "StartEvent")
                {
                    return;
                }
                if (node.FlowNodeType == "EndEvent")
                {
                    // The shape is passed by ref, so the plugin may replace the object held in
                    // addShape; a false result ends the method at once.
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "ThrowEvent")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "CatchEvent")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "Tips")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "CallActivity")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "SubProcess")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "ConditionActivity")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "UserTask")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "ServiceTask")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "ScriptTask")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "FreeTask")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "ApprovalTask")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "VoteTask")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "ComplexGateway")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "ExclusiveGateway")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "ParallelGateway")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "ConditionGateway")
                {
                    if (!GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else if (node.FlowNodeType == "Pool")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else
                {
                    // Unlisted node types still consult the plugin under their own type string,
                    // but its result is ignored and the method ends.
                    GetPluginHaveDone(node.FlowNodeType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun");
                    return;
                }
            }
            else if (addShape is FlowCharConnectBase)
            {
                FlowCharConnectBase node = addShape as FlowCharConnectBase;
                // Connectors are keyed by FlowLineType rather than FlowNodeType, and SequenceFlow
                // is the only line type named.
                if (node.FlowLineType == "SequenceFlow")
                {
                    if (!this.GetPluginHaveDone(node.FlowLineType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun")) { return; }
                }
                else
                {
                    // Other line types consult the plugin under their own type string, and the
                    // result is ignored.
                    GetPluginHaveDone(node.FlowLineType, ref addShape, "beforeAddDll", "beforeAddClass", "beforeAddFun");
                    return;
                }
            }
        }
        /// <summary>
        /// 允许在图形绘制区编辑前事件
        /// </summary>
        /// <param name="delShapes"></param>
        private void BeforeCollectionDeletes(List<object> delShapes, object[] delRef)
        {
            // A null list is treated as nothing to delete.
            if (delShapes == null)
            {
                return;
            }
            // Each shape goes through BeforeCollectionDelete on its own, in list order and with
            // the same delRef array. A false plugin result for one shape does not stop the loop
            // for the rest.
            for (int i = 0; i < delShapes.Count; i++)
            {
                BeforeCollectionDelete(delShapes[i], delRef);
            }
        }
        /// <summary>
        /// Mirrors BeforeCollectionAdd but uses the before-delete keys. The one difference is that
        /// StartEvent also goes through the plugin here, so deleting a start marker reaches a
        /// plugin while adding one does not.
        /// </summary>
        public void BeforeCollectionDelete(object delShape, object[] delRef)
        {
            if (AppStatic.FlowChartObject == null)
            {
                return;
            }

            if (delShape is FlowChartNodeBase)
            {
                FlowChartNodeBase node = delShape as FlowChartNodeBase;
                if (node.FlowNodeType == "StartEvent")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "EndEvent")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "ThrowEvent")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "CatchEvent")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "Tips")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "CallActivity")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "SubProcess")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "ConditionActivity")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "UserTask")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "ServiceTask")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "ScriptTask")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "FreeTask")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "ApprovalTask")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "VoteTask")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "ComplexGateway")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "ExclusiveGateway")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "ParallelGateway")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "ConditionGateway")
                {
                    if (!GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else if (node.FlowNodeType == "Pool")
                {
                    if (!this.GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else
                {
                    // Unlisted node types consult the plugin, and its result is ignored.
                    GetPluginHaveDone(node.FlowNodeType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun");
                    return;
                }
            }
            else if (delShape is FlowCharConnectBase)
            {
                FlowCharConnectBase node = delShape as FlowCharConnectBase;
                if (node.FlowLineType == "SequenceFlow")
                {
                    if (!this.GetPluginHaveDone(node.FlowLineType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun")) { return; }
                }
                else
                {
                    GetPluginHaveDone(node.FlowLineType, ref delShape, "beforeDelDll", "beforeDelClass", "beforeDelFun");
                    return;
                }
            }
        }
        /// <summary>
        /// 允许在前台修改连接线参照时验证所连接的点是否有效
        /// </summary>
        ///<param name="sender">
        /// </param>
        /// <param name="e"></param>
        public void ConnectorChange(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The connector comes from the first added item if there is one, otherwise from the
            // first removed item. If both lists are empty, node stays null and is passed on as
            // null.
            FlowCharConnectBase node = null;
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                // Each item is expected to be a Connector whose Slave is the connection shape; the
                // as-cast to FlowCharConnectBase yields null for any other Slave.
                node = ((e.NewItems[0] as VALRELIO.Workflow.Chart.Drawing.Connections.Connector).Slave) as FlowCharConnectBase;
            }
            else if (e.OldItems != null && e.OldItems.Count > 0)
            {
                node = ((e.OldItems[0] as VALRELIO.Workflow.Chart.Drawing.Connections.Connector).Slave) as FlowCharConnectBase;
            }
            // The link is re-evaluated before the whole process is validated with
            // ProcessValidationType.UpdateChart, so validation sees the updated link. Unlike the
            // Before hooks, this method does not first check AppStatic.FlowChartObject for null.
            this.TransitionLink(node);
            this.Validate(AppStatic.FlowChartObject.process, ProcessValidationType.UpdateChart, false);
        }

        /// <summary>
        /// 更新节流的关系
        /// </summary>
        public void UpdateSubRelation()
        {
            // The process is read once and passed to every call, so UpdateNodeToNodeContainer does
            // not look it up again.
            Process.Process process = AppStatic.FlowChartObject.process;
            // Shapes that are not Element are skipped. Shapes are handled in page order, so a unit
            // moved by one call is already in its new container when later calls run.
            for (int i = 0; i < this.DocumentModel.Page.Shapes.Count; i++)
            {
                VALRELIO.Workflow.Chart.Diagrams.Element elem = this.DocumentModel.Page.Shapes[i] as VALRELIO.Workflow.Chart.Diagrams.Element;
                if (elem != null)
                {
                    UpdateNodeToNodeContainer(elem, process);
                }
            }
        }
        /// <summary> 
        /// 更新图形ID与节点对应的容器
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="process"></param>
        /// <returns></returns>
        private bool UpdateNodeToNodeContainer(VALRELIO.Workflow.Chart.Diagrams.Element elem, Process.Process process = null)
        {
            // Callers may leave out process; the loaded chart's process is then used.
            if (process == null)
            {
                process = AppStatic.FlowChartObject.process;
            }
            // The result is false only when a connector's transition had to change container. For
            // node shapes it stays true even when the unit is moved.
            bool bEquals = true;
            // A null element needs no work and reports true.
            if (elem == null)
            {
                return bEquals;
            }

            if (elem is FlowCharConnectBase)
            {
                FlowCharConnectBase conn = elem as FlowCharConnectBase;
                // Shapes without a process object have nothing in the model to move and are left
                // alone.
                if (conn.HaveProcessObj)
                {
                    Process.Transition node = process.TryGetTransitionByID(conn.ObjectID, true);
                    if (node != null)
                    {
                        NodeContainer oriContainer = node.Container;
                        // A transition's container follows its source node. For example, a line
                        // from a unit whose shape has a SubProcess as ParentNodeID lands in that
                        // SubProcess's Range, while a line with no source lands in the root
                        // process.
                        NodeContainer newContainer = this.TryGetNodeContainer(node);

                        bEquals = object.Equals(oriContainer, newContainer);
                        if (!bEquals)
                        {
                            // The transition is removed from its old container before it is added
                            // to the new one, so no two containers hold it at once.
                            this.RemoveNodeFromNodeContainer(node);
                            this.AddNodeToNodeContainer(conn, node);
                        }
                    }
                }
            }
            else if (elem is FlowChartNodeBase)
            {
                FlowChartNodeBase node = elem as FlowChartNodeBase;
                if (node.HaveProcessObj)
                {
                    Process.Unit unit = process.TryGetUnitByID(node.ObjectID, true);
                    if (unit != null)
                    {
                        NodeContainer oriContainer = unit.Container;
                        // A unit's container follows its own shape's ParentNodeID.
                        NodeContainer newContainer = this.TryGetNodeContainer(node);

                        if (!object.Equals(oriContainer, newContainer))
                        {
                            // The shape is passed to the removal so a StartEvent's marker on the
                            // old container can be handed on.
                            this.RemoveNodeFromNodeContainer(unit, node);
                            this.AddNodeToNodeContainer(node, unit);
                            // After a unit changes container, its links are re-evaluated through
                            // TransitionLink.
                            TransitionLink(node);
                        }
                    }
                } 
            }
            return bEquals;
        }
        /// <summary>
        /// 获取针对新节点来的新容器
        /// </summary>
        /// <param name="transition">默认新容器=旧连线的原容器</param> 
        /// <returns></returns>
        private NodeContainer TryGetNodeContainer(Process.Transition transition)
        {
            if (transition == null)
            {
                return null;
            }
            // The source unit's Code is looked up as a shape id on the page. A transition with no
            // Source, or one whose source matches no FlowChartNodeBase, resolves like a parentless
            // shape, which means the root process.
            return this.TryGetNodeContainer(transition.Source != null ? this.DocumentModel.TryGetShapeById(transition.Source.Code) as FlowChartNodeBase : null);
        }
        /// <summary>
        /// 获取针对新节点来的新容器
        /// </summary>
        /// <param name="shape">默认新容器=旧节点的原容器</param>
        /// <returns></returns>
        private NodeContainer TryGetNodeContainer(FlowChartNodeBase shape)
        {
            // Returns null when no chart or process is loaded, and callers then skip adding.
            if (AppStatic.FlowChartObject == null || AppStatic.FlowChartObject.process == null)
            {
                return null;
            }

            // A null shape, or a shape with no parent id, belongs to the top level of the process.
            if (shape == null || shape.ParentNodeID == null)
            {
                return AppStatic.FlowChartObject.process;
            }

            Process.Process process = AppStatic.FlowChartObject.process;
            // Only a SubProcess parent gives a nested container. A ParentNodeID that resolves to
            // nothing, or to another unit type, falls back to the root process. For example, a
            // parent naming a SubProcess gives its Range, while one naming a gateway gives the
            // root.
            Process.Activities.SubProcess subprocess = process.TryGetUnitByID(shape.ParentNodeID, true) as Process.Activities.SubProcess;
            if (subprocess != null)
            {
                return subprocess.Range;
            }


            return AppStatic.FlowChartObject.process;
        }
        /// <summary>
        /// 把节点添加到节点容器中
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="node"></param>
        private void AddNodeToNodeContainer(FlowChartNodeBase shape, Process.Node node)
        {
            // Shapes with no process object, and null nodes, add nothing.
            if (shape.HaveProcessObj == false || node == null)
            {
                return;
            }

            NodeContainer container = this.TryGetNodeContainer(shape);
            if (container != null)
            {
                // Membership is keyed by the node's Code, so adding a node that is already
                // present, as repeated UpdateSubRelation passes do, does not duplicate it.
                if (!container.Nodes.ContainsKey(node.Code))
                {
                    container.AddNode(node);
                }
 
                #region 建模时候，没有起始标记，则自动添加这个标记
                // The first StartEvent placed in a container becomes its StartEvent; later ones
                // are added as nodes but leave the marker unchanged. The container is cast to
                // ProcessNodeContainer here, so both the root process and a SubProcess Range are
                // expected to be that type.
                if (shape.FlowNodeType == "StartEvent")
                {
                    if ((container as ProcessNodeContainer).StartEvent == null)
                    {
                        (container as ProcessNodeContainer).StartEvent = node as StartEvent;
                    }
                } 
                #endregion 
            }
        }
        private void AddNodeToNodeContainer(FlowCharConnectBase shape, Transition node)
        {
            if (shape.HaveProcessObj == false || node == null)
            {
                return;
            }

            // Unlike the node overload, the container is taken from the transition's source node,
            // not from the connector shape itself.
            NodeContainer container = this.TryGetNodeContainer(node);
            if (container != null)
            {
                if (!container.Nodes.ContainsKey(node.Code))
                {
                    container.AddNode(node);
                }
            }
        }
        /// <summary>
        /// 从节点容器中移除掉
        /// </summary>
        /// <param name="node"></param>
        /// <param name="shape"></param>
        private void RemoveNodeFromNodeContainer(Process.Node node, FlowChartNodeBase shape = null)
        {
            // ownerEle marks the container the StartEvent belonged to. It is null for the root
            // process and otherwise the page shape of the SubProcess that owns the container. It
            // is read from node.Owner before RemoveNode runs.
            Element ownerEle = null;
            #region 移除起始节点的归属标记
            if (shape != null && shape.FlowNodeType == "StartEvent")
            {
                if (node.Owner is Process.Process)
                {
                    ownerEle = null;
                }
                else
                {
                    // This expects the owner of a non-root container to be a SubProcess whose Code
                    // is also the id of a shape on the page.
                    ownerEle = this.DocumentModel.TryGetShapeById((((node.Owner as ProcessNodeContainer).Owner) as Process.Activities.SubProcess).Code);
                }
            }
            #endregion

            // The node is removed only while its container still holds it, so a second call for
            // the same node skips RemoveNode.
            if (node.Container.Nodes.ContainsValue(node))
            {
                node.Container.RemoveNode(node);
            }

            #region 移除起始节点的归属标记

            // When a StartEvent leaves, its container's marker passes to another StartEvent shape
            // in the same container, or is cleared. For example, if the root holds start shapes S1
            // and S2 and S1 is removed, ownerEle is null and S2's ParentNodeID is null, so S2's
            // unit becomes the root StartEvent. Without S2 the marker becomes null.
            if (shape != null && shape.FlowNodeType == "StartEvent")
            {
                Node startEvent = null;
                foreach (Element element in this.DocumentModel.Page.Shapes)
                {
                    if (element is FlowChartNodeBase)
                    {
                        FlowChartNodeBase temp = element as FlowChartNodeBase;
                        // The shape being removed is skipped.
                        if (!object.Equals(shape, temp))
                        {
                            if (string.Equals(ownerEle == null ? null : ownerEle.ObjectID, temp.ParentNodeID)
                                && temp.FlowNodeType == "StartEvent")
                            {
                                // The first match wins. Its unit is looked up in node.Container by
                                // the shape's ObjectID, so a shape with no unit there leaves the
                                // marker null.
                                startEvent = node.Container.GetUnitByID(temp.ObjectID, true);
                                break;
                            }
                        }
                    }
                }
                (node.Container as ProcessNodeContainer).StartEvent = startEvent == null ? null : startEvent as StartEvent;
            }

            #endregion
        }
        /// <summary>
        /// Detaches a transition. If another transition from the same source already runs to the
        /// same target, that parallel transition is given its ends again afterwards.
        /// </summary>
        private void RemoveTransitionNode(Transition transition)
        {
            Transition otherTransition = null;
            Unit otherSource = null;
            Unit otherTarget = null;
            // The search needs both ends; a transition missing either end is only detached.
            if (transition.Source != null && transition.Target != null)
            {
                for (int i = 0; i < transition.Source.OutputTransitions.Count; i++)
                {
                    // Only the first parallel transition found is recorded.
                    if (transition.Source.OutputTransitions[i] != transition && transition.Source.OutputTransitions[i].Target == transition.Target)
                    {
                        otherTransition = transition.Source.OutputTransitions[i];
                        otherSource = transition.Source;
                        otherTarget = transition.Target;
                        break;
                    }
                }
            }
            // Clearing Source and Target detaches this transition from both units.
            transition.Source = null;
            transition.Target = null;
            // The parallel transition is detached and then given back the same ends, so the Source
            // and Target setters run for it again after the removed transition is gone. For
            // example, if T1 and T2 both run A→B and T1 is removed, T1's ends become null, then
            // T2's ends are set to null and back to A and B.
            if (otherTransition != null)
            {
                otherTransition.Source = null;
                otherTransition.Target = null;
                otherTransition.Source = otherSource;
                otherTransition.Target = otherTarget;
            }
        }
        /// <summary>
        /// The line's process object comes from the plugin under the changed keys when the plugin
        /// returns true; otherwise it is built here.
        /// </summary>
        private Transition GetNodeByShapeType(FlowCharConnectBase shape)
        {
            // node starts null and is passed by ref, so a plugin that returns true supplies the
            // object itself.
            object node = null;

            switch (shape.FlowLineType)
            {
                case "SequenceFlow":
                    // When the plugin returns false, the designer builds the default: a
                    // SequenceFlow for sequence lines and a plain Transition for any other line
                    // type.
                    if (!this.GetPluginHaveDone(shape.FlowLineType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.SequenceFlow(); }
                    break;
                default:
                    if (!this.GetPluginHaveDone(shape.FlowLineType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Transition(); }
                    break;
            }
            // The cast requires whatever the plugin supplied to be a Transition; a null stays
            // null.
            return (Transition)node;
        }
        private Unit GetNodeByShapeType(FlowChartNodeBase shape)
        {
            // Same pattern as the connector overload: the plugin may fill node by ref, and a false
            // result falls back to the built-in type for each listed node type.
            object node = null;

            switch (shape.FlowNodeType)
            {
                case "StartEvent":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Events.StartEvent(); }
                    break;
                case "EndEvent":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Events.EndEvent(); }
                    break;
                case "ThrowEvent":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Events.ThrowEvent(); }
                    break;
                case "CatchEvent":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Events.CatchEvent(); }
                    break;
                // Tips shapes are modelled as TipsActivity.
                case "Tips":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Activities.TipsActivity(); }
                    break;
                case "CallActivity":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Activities.CallActivity(); }
                    break;
                case "SubProcess":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Activities.SubProcess(); }
                    break;
                case "ConditionActivity":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Activities.ConditionActivity(); }
                    break;
                case "FreeTask":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Tasks.FreeTask(); }
                    break;
                case "UserTask":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Tasks.UserTask(); }
                    break;
                case "ServiceTask":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Tasks.ServiceTask(); }
                    break;
                case "ScriptTask":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Tasks.ScriptTask(); }
                    break;
                case "ApprovalTask":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Tasks.ApprovalTask(); }
                    break;
                case "VoteTask":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Tasks.VoteTask(); }
                    break;
                case "ComplexGateway":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Gatewaies.ComplexGateway(); }
                    break;
                case "ExclusiveGateway":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Gatewaies.ExclusiveGateway(); }
                    break;
                case "ParallelGateway":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Gatewaies.ParallelGateway(); }
                    break;
                case "ConditionGateway":
                    if (!GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Gatewaies.ConditionGateway(); }
                    break;
                // Pool shapes are also modelled as SubProcess, so pools and subprocesses share one
                // process type.
                case "Pool":
                    if (!this.GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun"))
                    { node = new Process.Activities.SubProcess(); }
                    break;
                // Unlisted node types have no built-in fallback. The result is whatever the plugin
                // put in node, which may be null.
                default:
                    GetPluginHaveDone(shape.FlowNodeType, ref node, "changedDll", "changedClass", "changedFun");
                    break;
            }
            // The cast requires a plugin-supplied object to be a Unit; a null stays null.
            return (Unit)node;
        }

        #region 节点初始XML
        /// <summary>
        /// 获取元素的初始文本
        /// </summary>
        /// <returns></returns>
        private void GetShapeInitXml(string strKey)
        {
            // The key is compared with "Process" after ToLower on both sides, so "process" or
            // "PROCESS" also takes the business component's ProcessXml.
            string strElementXml = null;
            if (strKey.ToLower() == "Process".ToLower() && AppStatic.BizComponent != null)
            {
                strElementXml = AppStatic.BizComponent.ProcessXml;
            }
            // Any other key, or an empty ProcessXml, falls back to JSGetShapeElementsInitXml for
            // that key.
            if (string.IsNullOrEmpty(strElementXml))
            {
                strElementXml = this.JSGetShapeElementsInitXml(strKey);
            }
            // The result is stored even when null or empty, replacing any earlier entry. An
            // existing key therefore counts as loaded in GetShapeElementsInitXml.
            if (this.DicNodeInitXml.ContainsKey(strKey))
            {
                this.DicNodeInitXml[strKey] = strElementXml;
            }
            else
            {
                this.DicNodeInitXml.Add(strKey, strElementXml);
            }
        }
        /// <summary>
        /// 清除节点原来的配置文本
        /// </summary>
        /// <param name="node"></param>
        /// <param name="elem"></param>
        /// <param name="iCatalogType"></param>
        private void ClearShapeElementsInitXml(Node node, Element elem, int iCatalogType = -1)
        {
            if (node == null) { return; }
            // A negative catalog type, including the default -1, means it is taken from elem; an
            // explicit value overrides elem's CatalogType.
            if (iCatalogType < 0 && elem != null) { iCatalogType = elem.CatalogType; }
            // With catalog 0, or with no element, the text lives in the shared cache keyed by
            // element name.
            if (elem == null || iCatalogType == 0)//@0: 产品插件
            {
                if (this.DicNodeInitXml == null) { this.DicNodeInitXml = new Dictionary<string, string>(); }
                ProcessParser parse = new ProcessParser();
                string strKey = parse.GetElementName(node);
                // There is nothing to clear when the parser gives no name or the key was never
                // loaded.
                if (string.IsNullOrEmpty(strKey) || !this.DicNodeInitXml.ContainsKey(strKey))
                {
                    return;
                }
                // The entry is set to null, not removed, so the key stays present.
                // GetShapeElementsInitXml then returns null for it without reloading.
                this.DicNodeInitXml[strKey] = null;
            }
            else if (iCatalogType == 1)//@1:模板
            {
                // Template and activity text is held on the element in Other4, so clearing it
                // affects only that element. Catalog values other than 0, 1 and 2 change nothing.
                elem.Other4 = null;
            }
            else if (iCatalogType == 2)//@2: 应用活动
            {
                elem.Other4 = null;
            }
        }
        /// <summary>
        /// 获取当前节点还没有被初始化配置文本（注意：如果对应的被对应的应用活动初始化了，则返回最新的应用活动配置文本）
        /// </summary>
        /// <param name="node"></param>
        /// <param name="elem"></param>
        /// <param name="iCatalogType"></param>
        /// <returns></returns>
        private string GetShapeElementsInitXml(Node node, Element elem, int iCatalogType = -1)
        {
            if (node == null) { return null; }
            if (iCatalogType < 0 && elem != null) { iCatalogType = elem.CatalogType; }
            string StrElementXml = null;
            // For template (1) and activity (2) elements, the text in Other4 is read once and
            // cleared, so a second call no longer sees it. When iCatalogType is passed as 1 or 2,
            // elem must be non-null.
            if (iCatalogType == 1)//@1:模板
            {
                StrElementXml = elem.Other4 == null ? null : elem.Other4.ToString();
                elem.Other4 = null;//@1:模板，@2:活动
            }
            else if (iCatalogType == 2)//@2: 应用活动
            {
                StrElementXml = elem.Other4 == null ? null : elem.Other4.ToString();
                elem.Other4 = null;//@1:模板，@2:活动
            }
            // The per-name cache is used when there is no element, when the catalog type is 0, or
            // when Other4 gave nothing. For example, a type-2 element with text in Other4 returns
            // that text first; a second call finds Other4 empty and returns the cached XML for the
            // node's element name.
            if (elem == null || iCatalogType == 0 || string.IsNullOrEmpty(StrElementXml))//@0: 产品插件
            {
                // StopLoadInitXml turns off this fallback entirely, including entries already
                // cached.
                if (this.StopLoadInitXml) { return null; }
                if (this.DicNodeInitXml == null) { this.DicNodeInitXml = new Dictionary<string, string>(); }
                ProcessParser parse = new ProcessParser();
                string strKey = parse.GetElementName(node);
                if (string.IsNullOrEmpty(strKey)) { return null; }
                // Each key is loaded on its first request; later requests use the stored value,
                // even a stored null.
                if (!this.DicNodeInitXml.ContainsKey(strKey))
                {
                    this.GetShapeInitXml(strKey);
                }
                StrElementXml = this.DicNodeInitXml[strKey];
            }
            return StrElementXml;
        }
        /// <summary>
        /// 根据元素初始化节点，返回是否要全部重新加载回填
        /// </summary>
        /// <param name="node"></param>
        /// <param name="elem"></param>
        /// <param name="iCatalogType"></param>
        /// <returns></returns>
        private bool SetShapeElementsInit(Node node, Element elem, int iCatalogType = -1)
        {
            // Only the activity initialisation can set the result to true.
            bool bIsUpdate = false;
            if (node == null) { return bIsUpdate; }
            if (iCatalogType < 0 && elem != null) { iCatalogType = elem.CatalogType; }
            // Product plugin elements (0) and calls without an element do nothing and return
            // false.
            if (elem != null && iCatalogType != 0)//@0: 产品插件
            {
                if (iCatalogType == 1)//@1:模板
                {
                    // For template elements only Other2 is cleared; no content is applied here.
                    elem.Other2 = null;//@1:模板，@2:活动
                }
                else if (iCatalogType == 2)//@2: 应用活动
                {
                    // A null Other3 is passed as an empty string. Other3 is cleared after use, so
                    // the activity content is applied once.
                    string strContent = (elem.Other3 == null ? "" : elem.Other3.ToString());
                    this.ShapeElementsInitXml_Activity(node, strContent, ref bIsUpdate);
                    elem.Other3 = null;//@1:模板，@2:活动
                }
            }
            return bIsUpdate;
        }

        /// <summary>
        /// 根据模板进行初始化
        /// </summary>
        /// <param name="node"></param>
        /// <param name="templateContent"></param>
        /// <param name="bUpdateXml"></param>
        /// <returns></returns>
        public List<DialogTabReLoad.ChangedTargetEnum> ShapeElementsInitXml_Template(Process.Node node, string templateContent, ref bool bUpdateXml)
        {
            // Each call returns a new list, which is empty when there is nothing to apply.
            List<DialogTabReLoad.ChangedTargetEnum> tabReLoadEnums = new List<DialogTabReLoad.ChangedTargetEnum>();
            // Only the emptiness of templateContent is checked; its text is not read, and
            // bUpdateXml keeps the value the caller gave it.
            if (node == null || string.IsNullOrEmpty(templateContent))
            {
                return tabReLoadEnums;
            }
            
            #region 在模板里面可以修改所有东东，例如基本信息，变量，数据传入，数据传出相关信息是否有变化
            // Any non-empty template marks every tab for reload through the single value All.
            tabReLoadEnums.Add(DialogTabReLoad.ChangedTargetEnum.All); 
            #endregion

            return tabReLoadEnums;
        }
        #endregion
    }
}
