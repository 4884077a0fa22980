/*
 * Runs the property-dialog cycle of the flowchart designer for nodes, connecting lines and the
 * process itself. Each request looks up the process object behind the diagram element and calls
 * PropertyNode_Before, which stores a baseline XML snapshot on the element and opens a
 * change-tracker transaction. It then picks a handler by type name. The handler first offers the
 * object to a plugin; otherwise it shows a built-in wizard or form, or cancels at once. A dialog
 * reports back through PropertyNodeDialogCloseAfter, which updates captions, revalidates the
 * process and calls PropertyNode_After: the transaction is committed only when the new XML differs
 * from the stored copy, otherwise it is rolled back. While a dialog is open, BShowPropertyDialog
 * keeps the automatic guide from appearing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Chart.Diagrams;
using VALRELIO.Workflow.Chart.Diagrams.UI;
using VALRELIO.Workflow.Chart.Drawing;
using VALRELIO.Workflow.Chart.Drawing.Database;
using VALRELIO.Workflow.Chart.Drawing.Logic;
using VALRELIO.Workflow.Chart.Drawing.UI;
using ActionMessageBox = System.Action<System.Windows.MessageBoxResult, object[], string>;

using VALRELIO.Workflow.Designer.Views.Controls;
using VALRELIO.Workflow.Designer.Validators;

using VALRELIO.Workflow.Designer.Views.Controls.Events;
using VALRELIO.Workflow.Designer.Views.Controls.Activities;
using VALRELIO.Workflow.Designer.Views.Controls.Tasks;
using VALRELIO.Workflow.Designer.Views.Controls.Gatewaies;

using VALRELIO.Workflow.Designer.Views.Controls.Events.Wizard;
using VALRELIO.Workflow.Designer.Views.Controls.Activities.Wizard;
using VALRELIO.Workflow.Designer.Views.Controls.Tasks.Wizard;
using VALRELIO.Workflow.Designer.Views.Controls.Gatewaies.Wizard;
using VALRELIO.Workflow.Designer.Views.Controls.Guide.Wizard;
using VALRELIO.Workflow.Designer.Views.Controls.Guide;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Redist;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class DesignerViewModel : DesignerBaseViewModel
    {

        //====================================================
        #region 属性配置对话框的过渡判断方法

        /// <summary>
        ///		点击确定前的准备工作。
        ///     判断是否在显示属性对话框过程。
        ///     准备Undo操作（操作开始）。
        ///     ViewModel的项目属性导入到动态属性中.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="elem"></param>
        public void PropertyNode_Before(Node  node,Element  elem=null)
        {
            // Set first so that ObjectPropertyGuideAdd, which reads this flag, does not open the
            // guide while a property dialog is in progress. PropertyNode_After and
            // PropertyNode_Cancel clear it again.
            BShowPropertyDialog = true;
            // The baseline snapshot is taken only once per element. If Other0 already holds XML
            // from an earlier edit, that stored string stays the baseline that PropertyNode_After
            // compares against. With no element, nothing is stored and the transaction is still
            // opened below.
            if (elem != null && elem.Other0 == null)
            {
                // Both flags are saved and restored rather than just switched off afterwards, so a
                // caller that had already paused them finds them still paused.
                bool bOld = PauseOtherChange0;
                bool bOld2 = AppStatic.PauseUndoService;
                // The baseline is written with undo paused and before BeginTransaction below, so
                // writing the snapshot is not part of the transaction this method opens.
                PauseOtherChange0 = true;
                AppStatic.PauseUndoService = true;
                try
                {
                    // Serializes the unit, transition or process to an XML string. If this throws,
                    // the error goes to a message box and Other0 stays null, so the next call for
                    // this element tries again.
                    string nodeString = CloneTools.TryProcessObjectToXML(node);
                    if (!Object.Equals(elem.Other0, nodeString))
                    {
                        elem.Other0 = nodeString;
                    }
                }
                catch (Exception ex)
                {
                    DocumentModel.UI.ShowMessage("序列化失败："+ex.Message, null, true, null, MessageBoxIcon.Error, null, 800, 500);
                }
                // The flags are restored after the try/catch, so a caught serialization error does
                // not leave either one switched on.
                PauseOtherChange0 = bOld;
                AppStatic.PauseUndoService = bOld2;
            }

            // Cleared on every call, so a name captured for an earlier process dialog is never
            // compared with a later node's result.
            this.ViewDialogBeforeParam = null;
            // Only a process dialog records its old name. PropertyNodeDialogCloseAfter compares it
            // with the returned name; for example, a rename from "A" to "B" calls UpdateHtmlTab
            // with "B".
            if (node is Process)
            {//-----------如果是process ，用于判断返回的名称是否改变
                this.ViewDialogBeforeParam = new ViewDialogBeforeParam();
                this.ViewDialogBeforeParam.ProcessName = node.Name;
            }
            // Opens the transaction that every dialog path must close: PropertyNode_After commits
            // or rolls back, and PropertyNode_Cancel rolls back. Callers that end up showing no
            // dialog call PropertyNode_Cancel directly, which closes it.
            DocumentModel.ChangeTracker.BeginTransaction("属性配置");
        }
        /// <summary>
        /// 弹出的是否属性对话框
        /// </summary>
        public bool BShowPropertyDialog 
        { 
            // A plain get/set over its backing field. It is true from PropertyNode_Before until
            // PropertyNode_After or PropertyNode_Cancel.
            get { return _bShowPropertyDialog; } 
            set { _bShowPropertyDialog = value; } 
        }
        /// <summary>
        /// 点击确定后的操作
        /// </summary>
        /// <param name="node"></param>
        /// <param name="elem"></param>
        public void PropertyNode_After(Node node, string strNodeToXML = "", Element elem = null)
        {
            // Cleared first, so the guide may open again even if the lookup or serialization below
            // finds nothing or fails.
            BShowPropertyDialog = false;

            // Stays false unless an element is found and its stored XML actually changes. False
            // leads to a rollback at the end.
            bool bUpdate = false;
            if (node != null)
            {
                // The process has no shape of its own, so its XML lives on the document page. Any
                // other node is matched to a shape by using node.Code as the shape id.
                if (Object.Equals(AppStatic.FlowChartObject.process, node))
                {
                    if (elem == null)
                    {
                        elem = AppStatic.DocumentModel.Page;
                    }
                }
                else
                {
                    if (elem == null)
                    {
                        // If no shape has that id, elem stays null: nothing is written and the
                        // transaction is rolled back.
                        elem = base.DocumentModel.TryGetShapeById(node.Code);
                    }
                }

                if (elem != null)
                {

                    // Unlike PropertyNode_Before, the undo service is not paused here, so this
                    // write of Other0 happens while the transaction is still open.
                    bool bOld = PauseOtherChange0;
                    PauseOtherChange0 = true;
                    try
                    {
                        string nodeString = "";
                        // A dialog that already produced XML passes it in as result.NodeXml, and
                        // serialization is skipped. An empty or null string means the node is
                        // serialized now.
                        if (string.IsNullOrEmpty(strNodeToXML))
                        {
                            nodeString = CloneTools.TryProcessObjectToXML(node);
                        }
                        else
                        {
                            nodeString = strNodeToXML;
                        }
                        // Compares with the baseline from PropertyNode_Before. If OK is pressed
                        // without any edit, the new XML equals the stored string, Other0 is left
                        // alone and the transaction is rolled back. If one property changed, the
                        // strings differ, Other0 is replaced and the transaction commits.
                        if (!Object.Equals(elem.Other0, nodeString))
                        {
                            bUpdate = true;
                            elem.Other0 = nodeString;
                        }
                    }
                    catch (Exception ex)
                    {
                        DocumentModel.UI.ShowMessage("序列化失败：" + ex.Message, null, true, null, MessageBoxIcon.Error, null, 800, 500);
                    }
                    PauseOtherChange0 = bOld;

                }
            }
            // Either branch closes the transaction opened in PropertyNode_Before. Each Before must
            // therefore be matched by exactly one After or Cancel.
            if (bUpdate)
            {
                DocumentModel.ChangeTracker.CommitTransaction();
            }
            else
            {
                DocumentModel.ChangeTracker.RollbackTransaction();
            }

            // Returns keyboard focus to the drawing surface once the dialog is done.
            SetPageFocus();
        }

        public void PropertyNode_Cancel(Node node, Element elem = null)
        {
            // Clears the dialog flag and rolls back the whole transaction opened by
            // PropertyNode_Before. Every change recorded since then is discarded, whatever node or
            // element is passed.
            BShowPropertyDialog = false;

            DocumentModel.ChangeTracker.RollbackTransaction();

            SetPageFocus();
        }

        private void SetPageFocus()
        {
            // Does nothing unless both the document model and its view surface exist.
            if (AppStatic.DocumentModel != null && AppStatic.DocumentModel.ViewSurface!=null)
            {
                var ww = AppStatic.DocumentModel.ViewSurface as ViewSurface;
                FocusHelper.SetFocusAsync(ww);
            }
        }
        #endregion 属性配置对话框的过渡判断方法

        private void ObjectPropertyGuideAdd()
        {
            // The guide runs only while automatic guidance is on. PropertyNodeDialogCloseAfter
            // overwrites that setting with each dialog's result.
            if (!AppStatic.AutoShowGuideDialog)
            {
                return;
            }
            
            // Also skipped while a property dialog is open and while an XML file is being loaded
            // into objects, so the guide does not interrupt either one.
            if (!BShowPropertyDialog && !AppStatic.IsLoadingXmlFileToObject)
            {
                ObjectPropertyGuide();
            }
        }

        /// <summary>
        /// Close callback placed in every ViewDilalogParam built in this file, so each built-in
        /// dialog is given it to report OK or cancel.
        /// </summary>
        private void PropertyNodeDialogCloseAfter(ViewDialogResult result)
        {
            // A cancelled dialog only rolls back. The caption, validation and name updates are
            // skipped, but the template refresh and the guide setting at the end still apply.
            if (result.Cancel)
            {
                PropertyNode_Cancel(result.Node);
            }
            else
            {
                AppStatic.SetNodeIDByNode(result.Node.Code);
                // When the dialog reports condition branches, the outgoing transitions with these
                // ids get the fixed captions shown. An empty id leaves that line's text unchanged.
                if (!string.IsNullOrEmpty(result.TransitionTrueID))
                {
                    AppStatic.SetNodeTextById("条件满足", result.TransitionTrueID);
                }
                if (!string.IsNullOrEmpty(result.TransitionFalseID))
                {
                    AppStatic.SetNodeTextById("条件不满足", result.TransitionFalseID);
                }

                // The shape's text becomes the node's name in the default language, taken from
                // result.Node.Names.
                AppStatic.SetNodeTextById(AppStatic.DefaultLanguageValue(result.Node.Names.Values), result.Node.Code);

                // Validates the whole process, not just this node, with the SaveProcessDialog
                // rules. The results are then stored with SaveAndSetTipResults for the process.
                var chartChecks = ProcessValidation.Validate(
                    AppStatic.FlowChartObject.process,
                    ProcessValidationType.SaveProcessDialog,
                    true);
                ChartValidation.SaveAndSetTipResults(chartChecks, AppStatic.FlowChartObject.process);

                // Called through AppStatic.DesignerModel with no element, so PropertyNode_After
                // finds the page or shape itself. Passing result.NodeXml lets it skip serializing.
                // The caption and validation changes above are all made before this call decides
                // whether to commit or roll back.
                AppStatic.DesignerModel.PropertyNode_After(result.Node, result.NodeXml);
                // Only a process dialog triggers this check. If the returned name differs from the
                // one recorded in PropertyNode_Before, the HTML tab is updated with the new name.
                if (result.Node is Process)
                {//-----------如果是process ，用于判断返回的名称是否改变
                    if (this.ViewDialogBeforeParam != null)
                    {
                        if (this.ViewDialogBeforeParam.ProcessName != result.Node.Name)
                        {
                            UpdateHtmlTab(null, result.Node.Name);
                        }
                    }
                }
            }

            // Runs for OK and cancel alike. An id of zero or below means no template grid refresh
            // was asked for.
            if (result.RefreshTemplateGridForID > 0L)
            {
                TemplateGridRefresh(result.RefreshTemplateGridForID);
            }
            //窗体中的设置是否执行自动导图
            AppStatic.AutoShowGuideDialog = result.AutoShowGuideDialog;
        }

        /// <summary>
        /// 节点属性配置
        /// </summary>
        /// <param name="node"></param>
        private void PropertyNode(FlowChartNodeBase node,int iPropertyType)
        {
            // Returns before PropertyNode_Before, so no transaction is opened for a node without a
            // dialog.
            if (!node.HaveProcessDialog)
            {//判断是否支持属性窗体
                return;
            }
            // The shape's ObjectID links it to a unit of the process model. If no unit matches,
            // the message below is shown and no transaction is opened.
            Unit unit = AppStatic.FlowChartObject.process.TryGetUnitByID(node.ObjectID, true);
            if (unit != null)
            {
                // Opened before dispatch. From here every branch must either show a dialog that
                // closes through its callback, or call PropertyNode_Cancel.
                PropertyNode_Before(unit, node);
                // Dispatch goes by the FlowNodeType string, and each branch casts unit directly. A
                // unit whose type does not match its node's type name therefore throws
                // InvalidCastException.
                if (node.FlowNodeType == "StartEvent")
                {//开始节点
                    PropertyStartEvent((VALRELIO.Workflow.Process.Events.StartEvent)unit, node,iPropertyType);
                }
                else if (node.FlowNodeType == "EndEvent")
                {//结束节点
                    PropertyEndEvent((VALRELIO.Workflow.Process.Events.EndEvent)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "ThrowEvent")
                {//抛出(消息)事件节点
                    PropertyThrowEvent((VALRELIO.Workflow.Process.Events.ThrowEvent)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "CatchEvent")
                {//捕获(消息)事件节点
                    PropertyCatchEvent((VALRELIO.Workflow.Process.Events.CatchEvent)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "Tips")
                {//小标签节点
                    PropertyTips((VALRELIO.Workflow.Process.Activities.TipsActivity)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "CallActivity")
                {//子流程节点
                    PropertyCallActivity((VALRELIO.Workflow.Process.Activities.CallActivity)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "SubProcess")
                {//子流程容器节点
                    PropertySubProcess((VALRELIO.Workflow.Process.Activities.SubProcess)unit, node,iPropertyType);
                }
                else if (node.FlowNodeType == "ConditionActivity")
                {//状态数据处理节点
                    PropertyConditionActivity((VALRELIO.Workflow.Process.Activities.ConditionActivity)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "UserTask")
                {//待办任务节点
                    PropertyUserTask((VALRELIO.Workflow.Process.Tasks.UserTask)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "ServiceTask")
                {//服务任务节点
                    PropertyServiceTask((VALRELIO.Workflow.Process.Tasks.ServiceTask)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "ScriptTask")
                {//数据处理节点
                    PropertyScriptTask((VALRELIO.Workflow.Process.Tasks.ScriptTask)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "FreeTask")
                {//任意人工处理节点
                    PropertyFreeTask((VALRELIO.Workflow.Process.Tasks.FreeTask)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "ApprovalTask")
                {//审批节点
                    PropertyApproveTask((VALRELIO.Workflow.Process.Tasks.ApprovalTask)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "VoteTask")
                {//会签节点
                    PropertyCountersignTask((VALRELIO.Workflow.Process.Tasks.VoteTask)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "ComplexGateway")
                {//混合分支节点
                    PropertyComplexGateway((VALRELIO.Workflow.Process.Gatewaies.ComplexGateway)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "ExclusiveGateway")
                {//排他分支节点
                    PropertyExclusiveGateway((VALRELIO.Workflow.Process.Gatewaies.ExclusiveGateway)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "ParallelGateway")
                {//并发分支节点
                    PropertyParallelGateway((VALRELIO.Workflow.Process.Gatewaies.ParallelGateway)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "ConditionGateway")
                {//条件分支节点
                    PropertyConditionGateway((VALRELIO.Workflow.Process.Gatewaies.ConditionGateway)unit, node, iPropertyType);
                }
                else if (node.FlowNodeType == "Pool")
                {//池节点
                    // Pool nodes are backed by a SubProcess unit, the same type as the SubProcess
                    // branch.
                    PropertyPool((VALRELIO.Workflow.Process.Activities.SubProcess)unit, node, iPropertyType);
                }
                else
                {//其他节点对插件处理
                    // Any other type name goes only to a plugin. With no plugin there is no
                    // built-in dialog, so the transaction is cancelled at once.
                    object oEntity= unit;
                    ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
                    // The type name is the plugin key, and oEntity is passed by ref together with
                    // three fixed setting names and the dialog parameters. A false result means no
                    // plugin took the dialog over.
                    bool bHave = GetPluginHaveDone(node.FlowNodeType, ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
                    if (!bHave)
                    {
                        PropertyNode_Cancel(unit, node);
                    }
                }
            }
            else
            {
                // Reached before PropertyNode_Before, so there is no transaction to close.
                UI.ShowMessage("在数据中找不到指定的节点信息。", null, false, null, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// 配置开始节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyStartEvent(VALRELIO.Workflow.Process.Events.StartEvent unit, FlowChartNodeBase node, int iPropertyType)
        {
            // Pattern shared by the handlers below: build ViewDilalogParam from the unit, its
            // validation results, PropertyNodeDialogCloseAfter as the close callback, the property
            // type and the current guide setting, then offer it to a plugin registered for the
            // type name.
            object oEntity = unit; 
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("StartEvent", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // With iPropertyType 0 a start event has no built-in dialog, so the transaction is
                // cancelled. Any other value opens FrmStartEvent with the same _param.
                if (iPropertyType == 0)
                {
                    PropertyNode_Cancel(unit, node);
                }
                else
                {
                    FrmStartEvent wizard = new FrmStartEvent(_param);
                    wizard.Show();
                }
            }
        }
        /// <summary>
        /// 配置结束节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyEndEvent(VALRELIO.Workflow.Process.Events.EndEvent unit, FlowChartNodeBase node, int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("EndEvent", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // Same split as the start event: cancel for type 0, FrmEndEvent otherwise.
                if (iPropertyType == 0)
                {
                    PropertyNode_Cancel(unit, node);
                }
                else
                {
                    FrmEndEvent wizard = new FrmEndEvent(_param);
                    wizard.Show();
                }
            }
        }
        /// <summary>
        /// 配置抛出(消息)事件节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyThrowEvent(VALRELIO.Workflow.Process.Events.ThrowEvent unit, FlowChartNodeBase node, int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("ThrowEvent", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                if (iPropertyType == 0)
                {
                    PropertyNode_Cancel(unit, node);
                }
                else
                {
                    FrmThrowEvent wizard = new FrmThrowEvent(_param);
                    wizard.Show();
                }
            }
        }
        /// <summary>
        /// 配置捕获(消息)事件节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyCatchEvent(VALRELIO.Workflow.Process.Events.CatchEvent unit, FlowChartNodeBase node, int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("CatchEvent", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // Throw and catch events follow the start-event pattern, opening their own form
                // only for a non-zero type.
                if (iPropertyType == 0)
                {
                    PropertyNode_Cancel(unit, node);
                }
                else
                {
                    FrmCatchEvent wizard = new FrmCatchEvent(_param);
                    wizard.Show();
                }
            }
        }
        /// <summary>
        /// 配置小标签节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyTips(VALRELIO.Workflow.Process.Activities.TipsActivity unit, FlowChartNodeBase node, 
            int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("Tips", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                if (iPropertyType == 0)
                {
                    PropertyNode_Cancel(unit, node);
                }
                else
                {
                    FrmTipsActivity wizard = new FrmTipsActivity(_param);
                    wizard.Show();
                }
            }
        }
        /// <summary>
        /// 配置子流程节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyCallActivity(VALRELIO.Workflow.Process.Activities.CallActivity unit, FlowChartNodeBase node, 
             int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("CallActivity", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // Unlike the event handlers, a CallActivity has a wizard for iPropertyType 0 and a
                // full form for other values. Both are given the same _param and so the same close
                // callback.
                if (iPropertyType == 0)
                {
                    FrmCallActivityWizard wizard = new FrmCallActivityWizard(_param);
                    wizard.Show();
                }
                else
                {
                    FrmCallActivity frm = new FrmCallActivity(_param);
                    frm.Show();
                }
            }
        }
        /// <summary>
        /// 配置子流程容器(子流程)节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertySubProcess(VALRELIO.Workflow.Process.Activities.SubProcess unit,
           FlowChartNodeBase node, int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("SubProcess", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // A SubProcess container cancels for type 0, like the events, and only has the
                // FrmSubProcess form.
                if (iPropertyType == 0)
                {
                    PropertyNode_Cancel(unit, node);
                }
                else{
                    FrmSubProcess wizard = new FrmSubProcess(_param);
                    wizard.Show();
                }
            }
        }
        /// <summary>
        /// 配置状态数据处理节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyConditionActivity(VALRELIO.Workflow.Process.Activities.ConditionActivity unit, 
            FlowChartNodeBase node, int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("ConditionActivity", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // Same wizard/form split as CallActivity.
                if (iPropertyType == 0)
                {
                    FrmConditionActivityWizard wizard = new FrmConditionActivityWizard(_param);
                    wizard.Show();
                }
                else
                {
                    FrmConditionActivity frm = new FrmConditionActivity(_param);
                    frm.Show();
                }
            }
        }
        /// <summary>
        /// 配置待办任务节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyUserTask(VALRELIO.Workflow.Process.Tasks.UserTask unit, FlowChartNodeBase node, int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("UserTask", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // User tasks also get a wizard for type 0 and FrmUserTask for any other value.
                if (iPropertyType == 0)
                {
                    FrmUserTaskWizard wizard = new FrmUserTaskWizard(_param);
                    wizard.Show();

                }
                else {
                    FrmUserTask frm = new FrmUserTask(_param);
                    frm.Show();
                }
            }
        }
        /// <summary>
        /// 配置服务任务节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyServiceTask(VALRELIO.Workflow.Process.Tasks.ServiceTask unit, FlowChartNodeBase node, 
            int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave =GetPluginHaveDone("ServiceTask", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // Service tasks use the wizard/form split as well.
                if (iPropertyType == 0)
                {
                    FrmServiceTaskWizard wizard = new FrmServiceTaskWizard(_param);
                    wizard.Show();
                }
                else
                {
                    FrmServiceTask frm = new FrmServiceTask(_param);
                    frm.Show();
                }
            }
        }
        /// <summary>
        /// 配置数据处理节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyScriptTask(VALRELIO.Workflow.Process.Tasks.ScriptTask unit, FlowChartNodeBase node, 
            int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("ScriptTask", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // ScriptTask follows the event pattern: cancel for 0, FrmScriptTask otherwise.
                if (iPropertyType == 0)
                {
                    PropertyNode_Cancel(unit, node);
                }
                else
                {
                    FrmScriptTask wizard = new FrmScriptTask(_param);
                    wizard.Show();
                }

            }
        }
        /// <summary>
        /// 配置任意人工处理节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyFreeTask(VALRELIO.Workflow.Process.Tasks.FreeTask unit, FlowChartNodeBase node, 
             int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("FreeTask", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // FreeTask likewise has no type-0 dialog and cancels.
                if (iPropertyType == 0)
                {
                    PropertyNode_Cancel(unit, node);
                }
                else
                {
                    FrmFreeTask wizard = new FrmFreeTask(_param);
                    wizard.Show();
                }
            }
        }
        /// <summary>
        /// 配置审批节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyApproveTask(VALRELIO.Workflow.Process.Tasks.ApprovalTask unit, FlowChartNodeBase node, 
            int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("ApprovalTask", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // Approval tasks use the wizard/form split.
                if (iPropertyType == 0)
                {
                    FrmApprovalTaskWizard wizard = new FrmApprovalTaskWizard(_param);
                    wizard.Show();
                }
                else
                {
                    FrmApprovalTask frm = new FrmApprovalTask(_param);
                    frm.Show();
                }
            }
        }

        /// <summary>
        /// 配置会签节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyCountersignTask(VALRELIO.Workflow.Process.Tasks.VoteTask unit, FlowChartNodeBase node, 
             int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            // The plugin key is "VoteTask", the same FlowNodeType string that PropertyNode
            // dispatches on for this handler.
            bool bHave = GetPluginHaveDone("VoteTask", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                if (iPropertyType == 0)
                {
                    FrmVoteTaskWizard wizard = new FrmVoteTaskWizard(_param);
                    wizard.Show();
                }
                else
                {
                    FrmVoteTask frm = new FrmVoteTask(_param);
                    frm.Show();
                }
            }
        }
        /// <summary>
        /// 配置混合分支节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyComplexGateway(VALRELIO.Workflow.Process.Gatewaies.ComplexGateway unit, FlowChartNodeBase node, 
             int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("ComplexGateway", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // Gateways other than ConditionGateway cancel for type 0 and otherwise open their
                // single form.
                if (iPropertyType == 0)
                {
                    PropertyNode_Cancel(unit, node);
                }
                else
                {
                    FrmComplexGateway wizard = new FrmComplexGateway(_param);
                    wizard.Show();
                }
            }
        }
        /// <summary>
        /// 配置排他分支节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyExclusiveGateway(VALRELIO.Workflow.Process.Gatewaies.ExclusiveGateway unit, FlowChartNodeBase node, 
            int iPropertyType)
        {
            object oEntity = unit;
            var xx = ChartValidation.TryGetValidationResults(node);
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            // Plugin lookup for exclusive gateways. The built-in fallback below matches the other
            // gateways.
            bool bHave = GetPluginHaveDone("ExclusiveGateway", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                if (iPropertyType == 0)
                {
                    PropertyNode_Cancel(unit, node);
                }
                else
                {
                    FrmExclusiveGateway wizard = new FrmExclusiveGateway(_param);
                    wizard.Show();
                }
            }
        }
        /// <summary>
        /// 配置并发分支节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyParallelGateway(VALRELIO.Workflow.Process.Gatewaies.ParallelGateway unit, FlowChartNodeBase node, 
            int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("ParallelGateway", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                if (iPropertyType == 0)
                {
                    PropertyNode_Cancel(unit, node);
                }
                else
                {
                    FrmParallelGateway wizard = new FrmParallelGateway(_param);
                    wizard.Show();
                }
            }
        }
        /// <summary>
        /// 配置条件分支节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyConditionGateway(VALRELIO.Workflow.Process.Gatewaies.ConditionGateway unit, FlowChartNodeBase node,
             int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("ConditionGateway", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // ConditionGateway is the only gateway with a type-0 wizard.
                if (iPropertyType == 0)
                {
                    FrmConditionGatewayWizard wizard = new FrmConditionGatewayWizard(_param);
                    wizard.Show();
                }
                else
                {
                    FrmConditionGateway frm = new FrmConditionGateway(_param);
                    frm.Show();
                }
            }
        }

        /// <summary>
        /// 配置池节点
        /// </summary>
        /// <param name="unit"></param>
        private void PropertyPool(VALRELIO.Workflow.Process.Activities.SubProcess unit, FlowChartNodeBase node,
     int iPropertyType)
        {
            object oEntity = unit;
            ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(node), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("Pool", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // Pool has no built-in dialog for any iPropertyType. Without a plugin, both
                // branches cancel the transaction.
                if (iPropertyType == 0)
                {
                    PropertyNode_Cancel(unit, node);
                }
                else
                {
                    PropertyNode_Cancel(unit, node);
                }
            }
        }


        /// <summary>
        /// 配置流程连线
        /// </summary>
        /// <param name="line"></param>
        private void PropertyTransition(VALRELIO.Workflow.Chart.Diagrams.FlowCharConnectBase line, int iPropertyType)
        {
            // As in PropertyNode, returning here opens no transaction.
            if (!line.HaveProcessDialog)
            {//判断是否支持属性窗体
                return;
            }
            // If no sequence flow matches, the method just ends: no message is shown and no
            // transaction is opened.
            Transition unit = AppStatic.FlowChartObject.process.TryGetSequenceFlowByID(line.ObjectID, true);
            if (unit != null)
            {
                // The connecting line is the element whose Other0 holds the transition's XML
                // baseline.
                PropertyNode_Before(unit, line);

                object oEntity = unit;
                ViewDilalogParam _param = new ViewDilalogParam(unit, ChartValidation.TryGetValidationResults(line), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
                // The plugin key is the line's FlowLineType rather than a fixed string, so lines
                // of different types can map to different plugins.
                bool bHave = GetPluginHaveDone(line.FlowLineType, ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
                if (!bHave)
                {
                    // Type 0 cancels. Any other value opens FrmTransition with the same close
                    // callback.
                    if (iPropertyType == 0)
                    {
                        PropertyNode_Cancel(unit, line);
                    }
                    else
                    {
                        FrmTransition frm = new FrmTransition(_param);
                        frm.Show();
                    }
                }
            }
        }
        /// <summary>
        /// 配置流程
        /// </summary>
        /// <param name="iPropertyType"></param>
        private void PropertyProcess(int iPropertyType)
        {
            // The process has no shape, so the page is passed as its element. This matches
            // PropertyNode_After, which falls back to the page when the node is the process.
            PropertyNode_Before(AppStatic.FlowChartObject.process, base.DocumentModel.Page);

            object oEntity = AppStatic.FlowChartObject.process;
            // Validation results are read from the page, the element that stands for the process.
            ViewDilalogParam _param = new ViewDilalogParam(AppStatic.FlowChartObject.process, ChartValidation.TryGetValidationResults(base.DocumentModel.Page), PropertyNodeDialogCloseAfter, iPropertyType, AppStatic.AutoShowGuideDialog);
            bool bHave = GetPluginHaveDone("Process", ref oEntity, "dialogDll", "dialogClass", "dialogFun", _param);
            if (!bHave)
            {
                // There is no cancel branch here. Without a plugin, either the wizard (type 0) or
                // FrmProcess is always shown, and that dialog's callback has to close the
                // transaction.
                if (iPropertyType == 0)
                {
                    FrmProcessWizard wizard = new FrmProcessWizard(_param);
                    wizard.Show();
                }
                else
                {
                    FrmProcess frm = new FrmProcess(_param);
                    frm.Show();
                }
            }
        }
        /// <summary>
        /// Handles an element moving to another parent: it refreshes drawing order, reassigns the
        /// node's container and revalidates when that reassignment returns true.
        /// </summary>
        private void NodeParentRangeChange(string oldElemID, string newElemID, VALRELIO.Workflow.Chart.Diagrams.Element elem)
        {
            //暂停
            if (PauseParentChange)
            {
                // While PauseParentChange is set, both the z-order update and revalidation are
                // skipped.
                return;
            }

            // Z-order is recomputed for the whole document before the container update runs.
            base.DocumentModel.UpdateZOrder();

            // UpdateNodeToNodeContainer is called with null as its second argument. Only a true
            // result leads to validating the process with the UpdateChart rules, passing false.
            if (UpdateNodeToNodeContainer(elem, null))
            {
                //检测流程是否合乎规矩
                Validate(AppStatic.FlowChartObject.process, ProcessValidationType.UpdateChart, false);
            }
        }
    }
}
