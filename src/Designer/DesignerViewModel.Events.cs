/*
 * Handles the designer view model's chart events and keeps process-model transitions in step with
 * chart connectors. When a connector's line type or flags change, it replaces or rewires the
 * matching process transition. Validation can run at once or be deferred. Deferred requests are
 * parked in ValidateOnUndoServiceCommit_Args under the current undo transaction unit and
 * ChartValidation.ValidationStamp, then run when that unit commits. Several operations save
 * AppStatic.PauseUndoService and PauseOtherChange0, set them while they work, and restore them
 * afterwards so the process changes they make don't trigger further undo records or validation.
 * Commands also show, and optionally edit, the process XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Chart.Diagrams;
using VALRELIO.Workflow.Chart.Diagrams.Engine3D;
using VALRELIO.Workflow.Chart.Diagrams.UI;
using VALRELIO.Workflow.Chart.Drawing;
using VALRELIO.Workflow.Chart.Drawing.Connections;
using VALRELIO.Workflow.Chart.Drawing.Connections.UI;
using VALRELIO.Workflow.Chart.Drawing.Drawings;
using VALRELIO.Workflow.Chart.Drawing.UI;
using VALRELIO.Workflow.Chart.Drawing.UndoRedo;
using VALRELIO.Workflow.Designer.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Parsers;
using VALRELIO.Workflow.Process.Parsers.XML;
using VALRELIO.Workflow.Process.Validators;


namespace VALRELIO.Workflow.Designer
{
    public partial class DesignerViewModel : DesignerBaseViewModel
    {
        #region  更新转换线 
        /// <summary>
        /// 更新整个画布转换线对象相关数据
        /// </summary>
        /// <param name="chartNode"></param>
        private void TransitionLink(FlowChartNodeBase chartNode)
        {
            // Refreshes the transition for each connector attached to this node. A slave that is
            // not a connection casts to null, which the other overload ignores.
            if (chartNode == null) return;
            if (chartNode.Connectors == null) return;

            for (int i = 0; i < chartNode.Connectors.Count; i++)
            {
                var connector = chartNode.Connectors[i];
                var txtcon = connector.Slave as FlowCharConnectBase;

                TransitionLink(txtcon);
            }

        }

        /// <summary>
        /// 更新转换线对象相关数据
        /// </summary>
        /// <param name="connect"></param>
        private void TransitionLink(FlowCharConnectBase connect)
        {
            if (connect == null) return;
            var connectNodes = connect.Connectors;
            // Index 0 is treated as the source end and index 1 as the target end, as the Source
            // and Target assignments below show.
            var nodes = connect.GetConnectNode();

            var sNode = nodes[0] as FlowChartNodeBase;
            var tNode = nodes[1] as FlowChartNodeBase;
            var pro = AppStatic.FlowChartObject.process;

            if (sNode != null && tNode != null)
            {
                //显示过程对象或者过程对话框
                var showTypeOld = (connect.HaveProcessObj ? 1 : 0) + (connect.HaveProcessDialog ? 3 : 2);
                var defLineType = null as String;
                // The target's DefaultEndLineType is assigned second, so it wins over the source's
                // DefaultStartLineType when both are set.
                if (sNode.DefaultStartLineType != null) defLineType = sNode.DefaultStartLineType;
                if (tNode.DefaultEndLineType != null) defLineType = tNode.DefaultEndLineType;
                if (!String.IsNullOrEmpty(defLineType))
                    connect.FlowLineType = defLineType;
                // With no default on either end the line type falls back to "SequenceFlow". An
                // empty-string default is non-null, so it neither sets the type above nor triggers
                // this reset.
                if (sNode.DefaultStartLineType == null && tNode.DefaultEndLineType == null)
                {
                    if (connect.FlowLineType != "SequenceFlow")
                        connect.FlowLineType = "SequenceFlow";
                }
                //显示过程对象或者过程对话框
                var showTypeNew = (connect.HaveProcessObj ? 1 : 0) + (connect.HaveProcessDialog ? 3 : 2);
                // The flags are summed before and after FlowLineType is reassigned, for example 1
                // + 3 = 4 with a process object and a dialog, or 0 + 2 = 2 with neither. A
                // differing sum, with a process present, triggers replacing the process
                // transition.
                if (showTypeOld != showTypeNew && pro != null)
                {
                    var oldProcessObj = pro.TryGetTransitionByID(connect.ObjectID);
                    Transition newProcessObj = null;
                    // A dialog calls for a SequenceFlow, otherwise a plain Transition. Without a
                    // process object newProcessObj stays null, so the old transition is only
                    // removed.
                    if (connect.HaveProcessObj)
                    {
                        if (connect.HaveProcessDialog)
                            newProcessObj = new SequenceFlow();
                        else
                            newProcessObj = new Transition();
                        if (oldProcessObj != null)
                            CloneTransition(oldProcessObj, newProcessObj);
                    }

                    if (oldProcessObj != null)
                    {
                        // The old transition is removed before the replacement is added. Its data
                        // has already been copied into the replacement by CloneTransition.
                        RemoveTransitionNode(oldProcessObj);
                        RemoveNodeFromNodeContainer(oldProcessObj);//这里会发生去掉过程对象的连续事件（各方面判断的结果）
                    }
                    if (newProcessObj != null)
                    {
                        // Only a transition with no predecessor takes the connector's ObjectID as
                        // its Code. A replacement keeps whatever CloneTransition copied.
                        if (oldProcessObj == null)
                            newProcessObj.Code = connect.ObjectID;
                        //成功再发生添加过程对象的连续事件（各方面判断的结果
                        AddNodeToNodeContainer(connect, newProcessObj);
                    }
                }

            }
            // This re-linking runs even when the line-type block was skipped, so a connector with
            // a missing end still has its transition's Source or Target cleared.
            if (pro == null) return;
            var IDs = new string[pro.Nodes.Keys.Count];
            pro.Nodes.Keys.CopyTo(IDs, 0);
            var	 trans = pro.TryGetTransitionByID(connect.ObjectID);
            if (trans == null) return;
            if (nodes[0] != null)
            {
                trans.Source = pro.TryGetUnitByID(nodes[0].ObjectID);
            }
            else
            {
                trans.Source = null;
            }
            if (nodes[1] != null)
            {
                trans.Target = pro.TryGetUnitByID(nodes[1].ObjectID);
            }
            else
            {
                trans.Target = null;
            }
            if (trans.Source != null && trans.Target != null)
            {
                // Ends that sit in different containers are both cleared, so a transition never
                // links units across containers.
                if (trans.Source.Container != trans.Target.Container)
                {
                    trans.Source = null;
                    trans.Target = null;
                }
            }
        }

        /// <summary>
        /// 复制转换线对象
        /// </summary>
        /// <param name="src"></param>
        /// <param name="target"></param>
        private void CloneTransition(Transition src, Transition target)
        {
            // Copies src into target by an XML round trip: the parser writes src into a temporary
            // element named for target's type, then reads that element back into target.
            target.Container = src.Container;
            var factory = new ProcessParser();
            Process.Process p = null;
            // Falls back to the target's process when src has none.
            if (src.Process == null) p = target.Process;
            else p = src.Process;
            factory.Process = p;
            factory.Object = p;
            // When the target is a SequenceFlow, the parser is created for the source object,
            // otherwise for the target.
            var parser = factory.CreateParser(target is SequenceFlow ? src : target);
            parser.Process = p;
            parser.Factory = factory;
            var doc = new System.Xml.Linq.XDocument();
            var elem = new System.Xml.Linq.XElement(factory.GetElementName(target));
            doc.Add(elem);
            IXMLNode node = new XMLNodeImpl(elem);
            parser.Object = src;
            parser.ObjectToXML(node);
            parser.Object = target;
            parser.XMLToObject(node);
            factory.Init();
        }
        #endregion

        #region 原型更新校验
        public void ShapeElementsChange(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only the first added or removed item is handled. If the event carries both, as a
            // replace does, the addition wins and the removal is ignored.
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                ShapeElementsChange_Add(e.NewItems[0]);
            }
            else if (e.OldItems != null && e.OldItems.Count > 0)
            {
                ShapeElementsChange_Delete(e.OldItems[0]);
            }
        }
        #endregion

        // Events.
        private void AfterAutoCheckValid(Element Shape, Boolean bAdd)
        {
            // Validates the whole process in deferred mode, so inside an open transaction it only
            // runs when that transaction commits.
            this.Validate(AppStatic.FlowChartObject.process, bAdd ? ProcessValidationType.New : ProcessValidationType.Remove, false);
        }

        /// <summary>
        /// 复制之前产生xml
        /// </summary>
        /// <param name="data"></param>
        private void BeforeCopyToStringForDesigner(ClipboardData data)
        {
            // Records each copied element's process object as XML in Other0 before the clipboard
            // data is serialized. Undo tracking and validation are paused meanwhile.
            if (data == null) return;
            var tempPaused = AppStatic.PauseUndoService;
            var tempPaused0 = this.PauseOtherChange0;
            AppStatic.PauseUndoService = true;
            this.PauseOtherChange0 = true;//暂停校验
            var pro = AppStatic.FlowChartObject.process;
            foreach (var item in data.Elements)
            {
                // Elements that already hold Other0 are skipped.
                if (item.Other0 == null)
                {
                    var ppdel = null as string;
                    if (item is FlowChartNodeBase)
                    {
                        var ele = item as FlowChartNodeBase;
                        if (ele.HaveProcessObj)
                        {
                            var node = pro.TryGetUnitByID(ele.ObjectID);
                            if (node != null)
                            {
                                ppdel = CloneTools.TryProcessObjectToXML(node);
                            }
                        }
                    }
                    else if (item is FlowCharConnectBase)
                    {
                        var ele = item as FlowCharConnectBase;
                        if (ele.HaveProcessObj)
                        {
                            var node = pro.TryGetTransitionByID(ele.ObjectID);
                            if (node != null)
                            {
                                ppdel = CloneTools.TryProcessObjectToXML(node);
                            }
                        }
                    }
                    // An empty string, not null, marks elements without a process object, so a
                    // later copy skips them at the check above.
                    if (ppdel == null) ppdel = "";
                    item.Other0 = ppdel;
                }
            }
            // Each flag is cleared only if it was clear on entry, so a pause set by an outer
            // caller survives.
            if (tempPaused == false)
                AppStatic.PauseUndoService = false;
            if (tempPaused0 == false)
                this.PauseOtherChange0 = false;//暂停校验
        }

        /// <summary>
        /// 双击
        /// </summary>
        /// <param name="data"></param>
        public void ObjectDblClick(MouseData data)
        {
            // Double-click opens the full property dialog unless the designer is read-only.
            if (AppStatic.ReadOnly) return;
            this.ObjectPropertyAll();
        }

        /// <summary>
        /// 添加校验错误信息
        /// </summary>
        /// <param name="transactionUnit"></param>
        private void ValidateOnUndoServiceCommit(UndoUnit transactionUnit)
        {
            // Runs a deferred validation only for the transaction unit recorded as ValidationStamp
            // that has parked arguments.
            if (AppStatic.ReadOnly) return;

            if (AppStatic.IsLoadingXmlFileToObject) return;

            if (!Object.Equals(ChartValidation.ValidationStamp, transactionUnit)) return;
            if (!this.ValidateOnUndoServiceCommit_Args.ContainsKey(transactionUnit)) return;

            // During undo or redo it returns before removing the entry, so the parked arguments
            // stay in the dictionary.
            if (AppStatic.IsRedoing || AppStatic.IsUndoing)
                return;
            var args = this.ValidateOnUndoServiceCommit_Args[transactionUnit];
            // The entry is removed before validating, so each parked request runs at most once.
            this.ValidateOnUndoServiceCommit_Args.Remove(transactionUnit);
            var node = args[0] as Node;
            var processValidationType = (ProcessValidationType)args[1];

            var result = ProcessValidation.Validate(node, processValidationType, true);
            ChartValidation.SaveAndSetTipResults(result, node);
        }

        /// <summary>
        /// 校验
        /// </summary>
        /// <param name="node"></param>
        /// <param name="processValidationType"></param>
        /// <param name="validateNow">true：立即校验；false：等待直到释放过渡单位后，在进行校验</param>
        /// <returns></returns>
        private bool Validate(Node node, ProcessValidationType processValidationType = ProcessValidationType.System, Boolean validateNow = true)
        {
            // Read-only mode and XML loading report success without validating.
            if (AppStatic.ReadOnly) return true;
            if (AppStatic.IsLoadingXmlFileToObject) return true;
            if (!validateNow)
            {
                // With no open transaction unit, a deferred request falls through and validates
                // immediately.
                var uintS = AppStatic.DocumentModel.ChangeTracker.TransactionUnit;
                if (uintS != null)
                {
                    ChartValidation.ValidationStamp = uintS;//保存过度单位
                    // Only the first request per transaction unit is kept. Later requests in the
                    // same unit just return true.
                    if (!this.ValidateOnUndoServiceCommit_Args.ContainsKey(uintS))
                        this.ValidateOnUndoServiceCommit_Args.Add(uintS, new Object[] { node, processValidationType });
                    return true;
                }
            }

            if (AppStatic.IsRedoing || AppStatic.IsUndoing)
                return true;

            var pauseTemp = AppStatic.PauseUndoService;
            // Undo tracking is paused so that storing tip results isn't recorded as an edit. The
            // previous value is restored afterwards, not simply cleared.
            AppStatic.PauseUndoService = true;
            var results = ProcessValidation.Validate(node, processValidationType);
            // A null result counts as invalid.
            var isValid = (results != null && results.IsValid);
            ChartValidation.SaveAndSetTipResults(results, node);

            AppStatic.PauseUndoService = pauseTemp;
            return isValid;
        }

        [Command]
        public void TempCheckFlowValid1()
        {
            // Shows the undo service's transaction text in a large warning box.
            UI.ShowMessage(this.DocumentModel.ChangeTracker.UndoService.GetTransactionString(), null, true, null, MessageBoxIcon.Warning, null, 800, 500);
        }

        /// <summary>
        /// 校验流程
        /// </summary>
        [Command]
        public void TempCheckFlowValid(String showType)
        {
            // Saves both pause flags, then pauses undo tracking and validation. Validation then
            // runs after AppStatic.ShowWaitForAsynTime, and the callback receives the saved flags
            // to restore.
            var tempPaused = AppStatic.PauseUndoService;
            var tempPaused0 = this.PauseOtherChange0;
            AppStatic.PauseUndoService = true;
            this.PauseOtherChange0 = true;//暂停校验
            UI.ShowProgress("正在校验流程数据");
            OperationResult.WithDelay<Object>(AppStatic.ShowWaitForAsynTime, TempCheckFlowValidBack, new Object[] { tempPaused, tempPaused0, showType });
        }

        private Object TempCheckFlowValidBack(Object objArg)
        {
            // The array order matches the one built in TempCheckFlowValid: undo pause, validation
            // pause, show type.
            var objArgs = objArg as Object[];
            var tempPaused_Bak = (Boolean)objArgs[0];
            var tempPaused0_Bak = (Boolean)objArgs[1];
            var _showType = (String)objArgs[2];
            var valResult = ProcessValidation.Validate(AppStatic.FlowChartObject.process, ProcessValidationType.System);
            UI.HideProgress();
            if (valResult == null)
            {
                UI.ShowMessage("校验异常");
            }
            else
            {
                if (valResult.IsValid)
                {
                    UI.ShowMessage("校验通过");
                }
                else
                {
                    // A showType of "0" hides the error list dialog, but the results are still
                    // saved as tips below. The list starts with the count, e.g. 2 results give
                    // "共2条" followed by one "key:message" line each.
                    if (_showType != "0")
                    {
                        var cnt = "共" + valResult.Results.Count + "条\r\n";
                        foreach (var item in valResult.Results)
                        {
                            cnt = cnt + item.ValidationUri.Key + ":" + item.Message + "\r\n";
                        }
                        UI.ShowMessage(cnt, null, true, null, MessageBoxIcon.Warning, null, 800, 500);
                    }
                }
                var errList = new List<VALRELIO.Runtime.Validation.ValidationResult>();
                foreach (var item in valResult.Results)
                {
                    errList.Add(item);
                }
                // The results are copied into a new ProcessValidationResults and stored against
                // the whole process.
                ChartValidation.SaveAndSetTipResults(new ProcessValidationResults(errList), AppStatic.FlowChartObject.process);
            }

            // The flags are restored on both branches, including when validation returned null and
            // no tips were updated.
            AppStatic.PauseUndoService = tempPaused_Bak;
            this.PauseOtherChange0 = tempPaused0_Bak;//暂停校验
            return null;
        }

        private List<FrameworkElement> ToolTipCreatChildElement()
        {
            // Builds the tooltip body that TextTipBlock receives as a factory: a single
            // NodeTipContent.
            var result = new List<FrameworkElement>();
            var item = new NodeTipContent();
            result.Add(item);
            return result;
        }

        /// <summary>
        /// 注册节点提示
        /// </summary>
        public void TryRegisterToolTip()
        {
            // Registers at most once per view model, guarded by haveRegisterToolTip. It adds the
            // tip to the top view layer and hooks BeforeOpenToolTip.
            if (!haveRegisterToolTip)
            {
                var txtTip = new TextTipBlock(ToolTipCreatChildElement);
                var aaaa = new List<IDrawingElement>();
                aaaa.Add(txtTip);
                AppStatic.DocumentModel.TopViewShapeService.ShowTopViewShape(aaaa);
                ChartForDesigner.AppStatic.ToolTip = txtTip;
                RegisterToolTip.BeforeOpenToolTip = BeforeOpenToolTip;
                haveRegisterToolTip = true;
            }
        }

        /// <summary>
        /// Tip弹出之前先判断
        /// </summary>
        /// <param name="element"></param>
        /// <param name="param"></param>
        private void BeforeOpenToolTip(IDrawingElement element, Object[] param)
        {
            // Only node elements are checked, and only when the tip's UI is a PinPanel. Other
            // elements open their tooltip unchanged.
            if (element is FlowChartNodeBase
                && ChartForDesigner.AppStatic.ToolTip.UIElement is PinPanel)
            {
                var node = element as Element;
                // The process-error node shows the page's validation results instead of its own.
                if (node != null && node.ObjectID == this.ProcessErrorID)//若是流程错误这走这儿
                {
                    node = AppStatic.DocumentModel.Page;
                }
                var isOpenToopTip = false;
                if (node != null)
                {
                    var nodeValidateResults = node.TryGetValidationResults();
                    if (nodeValidateResults != null && !nodeValidateResults.IsValid)//有记录的错误校验信息
                    {
                        var puc = (ChartForDesigner.AppStatic.ToolTip.UIElement as PinPanel);
                        // The panel's last child must be a NodeTipContent to receive the results.
                        if (puc.Children[puc.Children.Count - 1] is NodeTipContent)
                        {
                            isOpenToopTip = true;
                            (puc.Children[puc.Children.Count - 1] as NodeTipContent).ValidationResults = nodeValidateResults;
                        }
                    }
                }
                // Writing false into param[0] tells the caller not to open the tooltip.
                if (!isOpenToopTip && param.Length > 0)
                {
                    param[0] = false;//不打开ToolTip
                }
            }
        }

        [Command]
        public void ShowProcessXml()
        {
            try
            {
                var node = Utils.InitXml();
                Utils.ProcessToXML(node, AppStatic.FlowChartObject.process);
                // The XML is editable only when updates are allowed and the designer is not
                // read-only. Otherwise it is shown for reading.
                if (AppStatic.CanUpdateProcessXml && !AppStatic.ReadOnly)
                {
                    this.DocumentModel.UI.ShowMessage(AppStatic.DefaultMessageTitle, "可直接修改下面流程XML，点确定修改对象(请勿增加删除节点导致设计器错误)", node.ToString(), ShowProcessXml_After, true, true, true, null, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, null, 800, 500);
                }
                else
                {
                    this.DocumentModel.UI.ShowMessage(node.ToString(), null, true, null, MessageBoxIcon.Info, null, 800, 500);
                }
            }
            catch (Exception exce)
            {
                this.DocumentModel.UI.ShowMessage("生成流程XML出错:" + exce.Message + "\r\n" + exce.StackTrace, null, true, null, MessageBoxIcon.Info, null, 800, 500);
            }
        }

        private void ShowProcessXml_After(MessageBoxResult result, Object[] objs, String message)
        {
            // Only an OK result applies the edited XML.
            if (result != System.Windows.MessageBoxResult.OK) return;

            try
            {
                var process = new VALRELIO.Workflow.Process.Process();
                var doc = System.Xml.Linq.XDocument.Parse(message);
                Utils.XMLToProcess(doc, process);
                // The parsed process replaces the current one as a whole, and only as the last
                // step. A parse failure leaves the existing process unchanged.
                AppStatic.FlowChartObject.process = process;
            }
            catch (Exception exce)
            {
                this.DocumentModel.UI.ShowMessage("流程XML错误，将撤销XML修改\r\n" + exce.Message + "\r\n" + exce.StackTrace, null, true, null, MessageBoxIcon.Warning, null, 500, 300);
            }
        }

        [Command]
        public void ShowProcessChartXml()
        {
            try
            {
                // Shows the first stream of the chart document data as text.
                var doc = this.DocumentModel.GetDocumentData();
                this.DocumentModel.UI.ShowMessage(doc[0].stream.StreamToString(), null, true, null, MessageBoxIcon.Info, null, 800, 500);
            }
            catch (Exception exce)
            {
                this.DocumentModel.UI.ShowMessage("生成图形XML出错:" + exce.Message + "\r\n" + exce.StackTrace, null, true, null, MessageBoxIcon.Info, null, 800, 500);

            }
        }
    }
}
