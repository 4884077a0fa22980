/*
 * Creates, loads and prepares the designer's flow document. SetDocumentArg wires this view model's
 * handlers into the document model, AppStatic and Element hooks once per document model; the
 * document model then calls back on scroll, text edits, undo commits and page load.
 * NewProcessByDocumentXml is the shared entry for new, local-file and online opens. It builds the
 * process object from the flow XML, rewriting business references through
 * ReplaceXmlForDifferentBiz unless opened from the database, derives or injects the chart XML, and
 * then opens or creates the chart document. Two flags, bPageLoaded and bDefaultNodeLoaded, gate
 * PageLoadedAndDefaultNodeLoaded, which normalizes node types, snapshots the process XML and may
 * validate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Chart.ChartUIForDesigner;
using VALRELIO.Workflow.Chart.Diagrams;
using VALRELIO.Workflow.Chart.Diagrams.Serialization;
using VALRELIO.Workflow.Chart.Diagrams.UI;
using VALRELIO.Workflow.Chart.Drawing;
using VALRELIO.Workflow.Chart.Drawing.Tools;
using VALRELIO.Workflow.Chart.Drawing.UI;
using VALRELIO.Workflow.Chart.Foundation;
using VALRELIO.Workflow.Chart.ImageTools;
using VALRELIO.Workflow.Chart.MultiLanguage;
using VALRELIO.Workflow.Chart.Properties;
using VALRELIO.Workflow.Chart.UI;
using VALRELIO.Workflow.Designer;
using VALRELIO.Workflow.Designer.DB;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Messages;
using VALRELIO.Workflow.Process.Parsers.XML;
using VALRELIO.Workflow.Process.Processes;
using VALRELIO.Workflow.Process.Subprocess;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject;
using Ext = VALRELIO.Workflow.Chart.Extensions;
using VALRELIO.Workflow.Chart.Diagrams.Canvas;
using VALRELIO.Workflow.Designer.SandDock;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.BizComponent;

namespace VALRELIO.Workflow.Designer
{
/// <summary>
/// 设计器页面中间区数据对象,包含流程对象，以及左侧工具栏、顶部菜单等
/// </summary>
public partial class DesignerViewModel : DesignerBaseViewModel
{
    #region [流程对象处理]

    /// <summary>滚动条改变事件响应</summary>
    private void AfterScrollBarValueChange()
    {
        //滚动条变化时，需要判断是否where条件块显示，如果显示，需要移动
        var bUndo = AppStatic.PauseUndoService;
        // Undo recording is paused so that moving scroll-pinned shapes creates no undo entries.
        // The prior value is restored at the end rather than forced to false, so a caller that had
        // already paused undo stays paused.
        AppStatic.PauseUndoService = true;

        foreach (var shape in AppStatic.DocumentModel.Page.Shapes)
        {
            var shapeMoveBy = shape as TextBlockBase;
            if (shapeMoveBy == null)
            {
                continue;
            }
            if (shapeMoveBy.MoveByScroll)
            {
                // Scroll bar values are in zoomed view units, so dividing by the zoom scale gives
                // page coordinates, minus a 5-unit margin. Example: value 300 at scale 1.5 gives
                // 300/1.5-5 = 195; value 3 at scale 1 gives -2, which is clamped to 0 below.
                var dLeft = AppStatic.DocumentModel.PageView.HorizontalScrollBar.Value / AppStatic.DocumentModel.PageView.Zoom.Scale - 5;
                var dTop = AppStatic.DocumentModel.PageView.VerticalScrollBar.Value / AppStatic.DocumentModel.PageView.Zoom.Scale - 5;
                if (dLeft < 0)
                {
                    dLeft = 0;
                }
                if (dTop < 0)
                {
                    dTop = 0;
                }
                // Only TextBlockBase shapes flagged MoveByScroll follow the visible top-left
                // corner; all other shapes keep their location.
                shapeMoveBy.Location = new Vector2D(dLeft, dTop);
            }
        }
        AppStatic.PauseUndoService = bUndo;
    }

    /// <summary>
    /// 设计器启动时的初始化，用于挂接相关事件响应
    /// </summary>
    public void SetDocumentArg()
    {
        var documentModel = DocumentModel;
        // With no document model nothing is wired and the flag stays unset, so a later call can
        // still do the wiring.
        if (documentModel == null)
        {
            return;
        }

        // bSetDocumentTool is set only after all wiring, so repeated calls for the same document
        // model do not re-register plugin assemblies or re-run UpdateDesignCommands.
        if (documentModel.bSetDocumentTool == false)
        {
            if (AppStatic.Designer != null)
            {
                documentModel.ToolListControl = AppStatic.Designer.MyToolBar;
            }
            documentModel.SetDragState(DrawImageType.Cursor);
            // These are plain delegate assignments, so each one replaces whatever handler the
            // document model held before.
            documentModel.SetShapes_CollectionChanged = ShapeElementsChange; 
            documentModel.SetConnector_CollectionChanged = ConnectorChange;
            AppStatic.AfterConnectLink = AfterConnectLink; 
            AppStatic.SetShapes_BeforeCollectionAdd = BeforeCollectionAdd;
            AppStatic.SetShapes_BeforeCollectionDelete = BeforeCollectionDeletes;

            AppStatic.GetSimpleRootBySaveFile = GetSimpleXmlForPath;

            //挂接
            documentModel.AfterUpdateCommands = UpdateDesignCommands;
            documentModel.AfterRedoUndoCommands = UpdateOnRedoUndoCommands;
            documentModel.AfterScrollBarValueChange = AfterScrollBarValueChange;
            documentModel.AfterUpdateSubRelation = UpdateSubRelation;
            documentModel.SelectDoubleClickAction = ObjectDblClick;
            documentModel.PageDoubleClickAction = ObjectDblClick;
            documentModel.AfterUpdateTextByHand = AfterUpdateTextByHand;
            documentModel.AfterSetViewAnyFullControl = AfterSetViewAnyFullControl;
            documentModel.TitleChange = AfterTitleChange;
            documentModel.BeforeCopyToString = BeforeCopyToStringForDesigner;
            documentModel.AfterPageLoaded = AfterPageLoaded;
            // Each undo transaction is passed to ValidateOnUndoServiceCommit before it is
            // committed.
            documentModel.ChangeTracker.BeforeCommitTransaction = ValidateOnUndoServiceCommit;

            //文本定义
            Element.Other0Change = OtherChangeForWorkflow;
            //约束定义
            Element.Other1Change = OtherChangeForValidation;
            Element.AfterSetOtherPropertyCanWrite = AfterSetOtherPropertyCanWrite;
            Element.ParentNodeChange = NodeParentRangeChange;

            Element.AfterCreateUIElement = AfterCreateUIElement;

            //增加派生流程节点
            if (DynamicLoadDll.PluginAssemblyList != null && DynamicLoadDll.PluginAssemblyList.Values != null)
            {
                // Each plugin assembly is offered to the serialization service so that node types
                // defined in plugins can be read from and written to the chart XML.
                foreach (var plug in DynamicLoadDll.PluginAssemblyList.Values)
                {
                    documentModel.SerializationService.TryRegister(plug);
                }
            }

            if (documentModel.FontFamilyProperty.IsEnabled)
            {
            }
            if (documentModel.FontSizeInPointsProperty.IsEnabled)
            {
            }
            if (documentModel.PlaceTextInsideProperty.IsEnabled)
            {
            }

            if (documentModel.TextFillProperty.IsEnabled)
            {
            }
            if (documentModel.TextBackgroundProperty.IsEnabled)
            {
            }

            if (documentModel.TextAlignmentProperty.IsEnabled)
            {
            }
            if (documentModel.VerticalAlignmentProperty.IsEnabled)
            {
            }

            var obj = documentModel.RouteTypeProperty.Value;

            // Cleared so that tooltips are registered again for this document model.
            haveRegisterToolTip = false;

            documentModel.bSetDocumentTool = true;
            // Commands are refreshed once, after every handler is in place.
            UpdateDesignCommands();
        }
    }

    /// <summary>文本被修改响应,更新自定义文本属性</summary>
    /// <param name="element">修改元素</param>
    private void AfterUpdateTextByHand(IDrawingElement element)
    {
        // Relies on AppStatic.FlowChartObject already being set by NewProcessByDocumentXml.
        var workflow = AppStatic.FlowChartObject.process;
        if (element is FlowChartNodeBase)
        {
            var node = element as FlowChartNodeBase;
            if (node.HaveProcessObj)
            {
                // The shape's ObjectID locates the matching process unit, and the canvas text is
                // written into its default-language name. Shapes without a process object are
                // skipped.
                var unit = workflow.TryGetUnitByID(node.ObjectID, true);
                if (unit != null)
                {
                    AppStatic.DefaultLanguageValue(unit.Names.Values, node.Text);
                }
            }
        }
        else if (element is FlowCharConnectBase)
        {
            var connect = element as FlowCharConnectBase;
            if (connect.HaveProcessObj)
            {
                var tran = workflow.TryGetTransitionByID(connect.ObjectID, true);
                if (tran != null)
                {
                    AppStatic.DefaultLanguageValue(tran.Names.Values, connect.Text);
                }
            }
        }
        // Validation runs after every manual text edit, including edits on elements that are
        // neither nodes nor connectors.
        Validate(workflow, ProcessValidationType.UpdateChart, true);
    }

    /// <summary>更新设计器相关命令</summary>
    public void UpdateDesignCommands()
    {
        // The designer window's own commands are refreshed first when a window exists; the view
        // model's commands are always refreshed.
        if (AppStatic.Designer != null)
        {
            AppStatic.Designer.UpdateDesignCommands();
        }
        UpdateCommands();
    }

  

    /// <summary>更新命令控制项</summary>
    private void UpdateOnRedoUndoCommands()
    {
        UpdateCommands();
    }

    /// <summary>设置视图全充满后业务处理响应</summary>
    private void AfterSetViewAnyFullControl()
    {
        // Uses the same two-step sequence as the end of NewProcessByDocumentXml: a background
        // step, then AfterLoadedDocument_a to size the full-view row.
        OperationResult
            .Do(AfterLoadedDocument(),
                AfterLoadedDocument_a);
    }

    /// <summary>加载文件后设置流程业务对象(Asy-Part1)</summary>
    private IOperationResult<VoidResult> AfterLoadedDocument()
    {
        // InBackground runs AfterLoadedDocument_b with a null argument, and OperationResult.Do
        // passes its result on to AfterLoadedDocument_a.
        return OperationResult.InBackground(AfterLoadedDocument_b, null);
    }

    /// <summary>
    /// 加载文件后设置流程业务对象对象(Syn-Part2)
    /// 用于调整视图区域，由于异步后需要再计算位置调整
    /// </summary>
    private void AfterLoadedDocument_a(VoidResult args)
    {
        // The row height is set only once per view model. A zero view height returns without
        // setting the flag, so a later call can try again.
        if (bSetDesignerAnyFullRowHeight) { return; }
        var dMin = 50;
        var dMax = 400;
        var dRealHeight = DocumentModel.GetViewShowHeight();
        if (dRealHeight == 0) { return; }
        // Clamped to the range 50 to 400. Example: 30 becomes 50, 250 stays 250, 600 becomes 400.
        if (dRealHeight > dMax)
        {
            dRealHeight = dMax;
        }
        else if (dRealHeight < dMin)
        {
            dRealHeight = dMin;
        }
        if (AppStatic.Designer != null
            && AppStatic.Designer.DesignerAnyFullRow != null)
        {
            AppStatic.Designer.DesignerAnyFullRow.Height = new GridLength(dRealHeight);
        }
        bSetDesignerAnyFullRowHeight = true;
    }

    /// <summary>
    /// 加载文件后设置流程业务对象(Asy-Part1)后台处理
    /// 用于更新到其他对象
    /// </summary>
    private VoidResult AfterLoadedDocument_b(object objArgs)
    {
        // Only wraps its argument; the layout work happens in AfterLoadedDocument_a.
        return new VoidResult(objArgs);
    }

    /// <summary>
    /// 新建或读取，图形和流程对象分别读取
    /// </summary>
    /// <param name="strFileName">文件名称</param>
    /// <param name="documentXml">文件内容XML</param>
    public void NewProcessByDocumentXml(string strFileName, List<DocumentXML> documentXml, bool bNeedStart)
    {
        // HaveInitProcess stays false until both the process and the chart are built.
        // bDefaultNodeLoaded starts true when no start node is needed, so AfterPageLoaded alone
        // can trigger PageLoadedAndDefaultNodeLoaded.
        HaveInitProcess = false;
        bPageLoaded = false;
        bDefaultNodeLoaded = !bNeedStart;

        string strChartXml = null;
        //首先做流程对象生成
        for (var j = 0; j < documentXml.Count; j++)
        {
            // Only the first entry named FlowXmlName is used (break at the end). Each load
            // replaces AppStatic.FlowChartObject with a new FlowChart.
            if (documentXml[j].strName == AppStatic.FlowXmlName)
            {
                //新建FlowChart
                var flowchart = new FlowChart();
                AppStatic.FlowChartObject = flowchart;
                //新建流程对象
                flowchart.process = new Process();
                // A stream means an existing process XML is parsed. Without one, the process is
                // built from the initial XML returned by GetShapeElementsInitXml.
                if (documentXml[j].stream != null)
                {
                    //设置流程XML
                    var strXml = documentXml[j].stream.StreamToString();

                    //发布包打开时替换入口
                    if(AppStatic.OpenDocumentFrom == AppStatic.OpenDocumentType.FromFile || AppStatic.OpenDocumentFrom == AppStatic.OpenDocumentType.None
                        || AppStatic.OpenDocumentFrom == AppStatic.OpenDocumentType.NewDocument)
                    {
                        // The rewrite works on raw text before parsing, so it must produce
                        // well-formed XML for XDocument.Parse.
                        strXml = ReplaceXmlForDifferentBiz(strXml);
                    }

                    var xdoc = System.Xml.Linq.XDocument.Parse(strXml);
                    Utils.XMLToProcess(xdoc, flowchart.process);
                }
                else
                {
                    var strProcessXml = GetShapeElementsInitXml(flowchart.process, null, -1);

                    //发布包打开时替换入口
                    if (AppStatic.OpenDocumentFrom == AppStatic.OpenDocumentType.FromFile || AppStatic.OpenDocumentFrom == AppStatic.OpenDocumentType.None
                        || AppStatic.OpenDocumentFrom == AppStatic.OpenDocumentType.NewDocument)
                    {
                        strProcessXml = ReplaceXmlForDifferentBiz(strProcessXml);
                    }

                    //绑定默认节点信息
                    flowchart.InitProcess(strProcessXml);

                    if (!String.IsNullOrEmpty(strProcessXml))
                    {
                        var charParse = new ProcessChartParse();
                        // The chart XML is derived from the process. If derivation yields nothing,
                        // the process is reset to an empty one and the initial XML is cleared.
                        strChartXml = charParse.GetCharByProcess(flowchart.process, strProcessXml);
                        if (String.IsNullOrEmpty(strChartXml))
                        {
                            flowchart.process = new Process();
                            flowchart.InitProcess(null);
                            ClearShapeElementsInitXml(flowchart.process, null, -1);
                        }
                    }

                }
                //处理版本控制
                if (!string.IsNullOrEmpty(AppStatic.ProcessOldCode))
                {
                    // ProcessOldCode and ProcessOldVer, captured by NewProcessFromFile, let a file
                    // opened over an existing process keep that process's code and version. Both
                    // are reset right after (null and -1), so they apply to one load only.
                    flowchart.process.Code = AppStatic.ProcessOldCode;
                }
                if (AppStatic.ProcessOldVer > 0)
                {
                    flowchart.process.Version = AppStatic.ProcessOldVer;
                }
                AppStatic.ProcessOldCode = null;
                AppStatic.ProcessOldVer = -1;
                break;
            }
        }
        // The derived chart XML replaces the chart entry's stream only when the process has nodes;
        // its nodes then already come with the chart, so bDefaultNodeLoaded is set.
        if (!String.IsNullOrEmpty(strChartXml) && AppStatic.FlowChartObject.process.Nodes.Count > 0)
        {
            bDefaultNodeLoaded = true;
            for (var i = 0; i < documentXml.Count; i++)
            {
                if (documentXml[i].strName == AppStatic.ChartXmlName)
                {
                    documentXml[i].stream = strChartXml.StringToStream();
                }
            }
        }
        for (var i = 0; i < documentXml.Count; i++)
        {
            // The first chart entry decides the path. A null stream creates a new document,
            // validating only when IsNeedLoadDocument is false. Otherwise the document is opened
            // and always validated.
            if (documentXml[i].strName == AppStatic.ChartXmlName)
            {
                //打开文件*****
                if (documentXml[i].stream == null)
                {
                    //default
                    NewProcessByDocumentXml_NeedValid = !AppStatic.IsNeedLoadDocument;
                    if(bNeedStart)
                        File.NewDocument();
                    else
                        File.NewDocumentNoStart();
                }
                else
                {
                    NewProcessByDocumentXml_NeedValid = true;
                    File.OpenDocument(strFileName, documentXml);
                }
                // Sub-relations are refreshed after the chart exists, so that they can refer to
                // its shapes.
                UpdateSubRelation();

                break;  
            }
        }
        // If PageLoadedAndDefaultNodeLoaded already ran inside OpenDocument or NewDocument, it saw
        // HaveInitProcess false and did not reapply PriorProcessCode or PriorProcessVer.
        HaveInitProcess = true;

        DocumentModel.DocumentName = AppStatic.FlowChartObject.process.Name;
        OperationResult
            .Do(AfterLoadedDocument(),
                AfterLoadedDocument_a);
    }

    private string ReplaceXmlForDifferentBiz(string strXml)
    {
        // Null or empty input is returned unchanged.
        if (String.IsNullOrEmpty(strXml))
        {
            return strXml;
        }

        var strTemp = "";
        var strStart = ">";
        var iStart = -1;
        //入口
        strTemp = "<subscriber ";
        // Only the first "<subscriber " tag is examined. strTitle starts at the space before its
        // attributes. A ref counts only if it appears before the first '>', or if no '>' is found.
        // Example: <subscriber ref="A.B"> gives strName "A.B".
        var iStartIndex = strXml.IndexOf(strTemp);
        if (iStartIndex > -1)
        {
            var strTitle = strXml.Substring(iStartIndex + strTemp.Length - 1);

            iStart = strTitle.IndexOf(strStart);
            strTemp = " ref=\"";
            var iIndex = strTitle.IndexOf(strTemp);
            if (iIndex > -1)
            {
                if (iStart == -1 || iStart > iIndex)
                {
                    strTitle = strTitle.Substring(iIndex + strTemp.Length);
                    var strEnd = "\"";
                    var iEndIndex = strTitle.IndexOf(strEnd);
                    var strName = strTitle.Substring(0, iEndIndex);
                    if (AppStatic.ModuleFullCode == strName)
                    {
                        // Returns at once when the entry already matches, which also skips the
                        // entity and activitycode rewrites below.
                        return strXml;
                    }
                    if (!String.IsNullOrEmpty(strName))
                    {
                        // Every occurrence of the old name anywhere in the XML is replaced. '&' in
                        // the new code is escaped as &amp; because the text is XML.
                        strXml = strXml.Replace(strName, AppStatic.ModuleFullCode.Replace("&", "&amp;"));
                    }
                }
            }
        }


        //变量表名、变量别名
        strTemp = "<entity ";
        // Only the first "<entity " tag is examined. The part after the last dot of its ref is
        // kept as the old entity id.
        iStartIndex = strXml.IndexOf(strTemp);
        if (iStartIndex > -1)
        {
            var strTitle = strXml.Substring(iStartIndex + strTemp.Length - 1);

            iStart = strTitle.IndexOf(strStart);
            strTemp = " ref=\"";
            var iIndex = strTitle.IndexOf(strTemp);
            if (iIndex > -1)
            {
                if (iStart == -1 || iStart > iIndex)
                {
                    var strRef = strTitle.Substring(iIndex + strTemp.Length);
                    var strEnd = "\"";
                    var iEndIndex = strRef.IndexOf(strEnd);
                    var strName = strRef.Substring(0, iEndIndex);
                    var strs = strName.Split('.');
                    string sOldEntityId = strs[strs.Length - 1];
                    if (AppStatic.BizComponent != null && AppStatic.BizComponent.MasterEntity != null
                        && AppStatic.BizComponent.MasterEntity.Name != strName && !String.IsNullOrEmpty(strName))
                    {
                        // Example: ref "M.Order" with master entity "M.Invoice" replaces every
                        // "M.Order" with "M.Invoice", then every "Order." with "Invoice.".
                        strXml = strXml.Replace(strName, AppStatic.BizComponent.MasterEntity.Name.Replace("&","&amp;"));

                        strs = AppStatic.BizComponent.MasterEntity.Name.Split('.');
                        string sNewEntityId = strs[strs.Length - 1];

                        if (sNewEntityId != sOldEntityId)
                        {
                            strXml = strXml.Replace(sOldEntityId + ".", sNewEntityId.Replace("&", "&amp;") + ".");
                        }
                    }
                }
            }

            // strTitle still holds the text after "<entity " because the ref branch cut into
            // strRef. The alias is replaced only where it appears as a whole quoted value.
            strTemp = " alias=\"";
            iIndex = strTitle.IndexOf(strTemp);
            if (iIndex > -1)
            {
                if (iStart == -1 || iStart > iIndex)
                {
                    strTitle = strTitle.Substring(iIndex + strTemp.Length);
                    var strEnd = "\"";
                    var iEndIndex = strTitle.IndexOf(strEnd);
                    var strAlias = strTitle.Substring(0, iEndIndex);
                    if (AppStatic.BizComponent != null && AppStatic.BizComponent.MasterEntity != null
                        && AppStatic.BizComponent.MasterEntity.Alias != strAlias && !String.IsNullOrEmpty(strAlias))
                    {
                        strXml = strXml.Replace("\"" + strAlias + "\"", "\"" + AppStatic.BizComponent.MasterEntity.Alias.Replace("&","&amp;") + "\"");
                    }
                }
            }
        }

        //页面对象
        strTemp = " activitycode=\"";
        // Each element carrying an activitycode attribute is processed in turn.
        var Activitys = AppStatic.BizComponent == null ? null : AppStatic.BizComponent.Activitys;
        var iPageStartIndex = strXml.IndexOf(strTemp, 0);
        while (iPageStartIndex > -1)
        {
            //获取activitycode所在的活动定义的标签名称
            int iLabelStart = strXml.LastIndexOf("<", iPageStartIndex);
            int iLabelSpace = strXml.IndexOf(" ", iLabelStart);
            string strLabel = "</" + strXml.Substring(iLabelStart + 1, iLabelSpace - iLabelStart - 1) + ">";
            int iLabelEnd = strXml.IndexOf(strLabel, iLabelStart);

            //获取带有activitycode字符串的最长字符
            iStart = strXml.IndexOf(strStart, iPageStartIndex + strTemp.Length);
            //自闭合标签补上结束标签
            if (strXml[iStart - 1] == '/')
            {
                strXml = strXml.Substring(0, iStart - 1) + strStart + strLabel + strXml.Substring(iStart + 1);
                iLabelEnd = iStart;
            }
            // Holds the opening tag and the element's content up to, but not including, its
            // closing tag.
            var strOldLabel = strXml.Substring(iLabelStart, iLabelEnd - iLabelStart);
            var strEnd = "\"";
            int iEndIndex = strXml.IndexOf(strEnd, iPageStartIndex + strTemp.Length);
            // The activitycode value, read up to the next double quote.
            var strPageName = strXml.Substring(iPageStartIndex + strTemp.Length, iEndIndex - iPageStartIndex - strTemp.Length);
            var strPageRefTemp = "";
            string strPageAliasTemp = "";

            if (!String.IsNullOrEmpty(strPageName)) //如果原来创建的页面已经被删除过，则保持显示不变
            {
                //寻找匹配的页面对象
                if (Activitys != null)
                {
                    // Activities are matched by Name. GetFullUrl's element 0 becomes the url and
                    // element 1 the url-name, both with '&' escaped.
                    for (int i = 0; i < Activitys.Count; ++i)
                    {
                        if (strPageName == Activitys[i].Name)
                        {
                            string[] str = DealWithUrl.GetFullUrl(Activitys[i].URL, Activitys[i].PageAlias,
                                Activitys[i].PageState, Activitys[i].PageStateAlias);
                            strPageAliasTemp = str[1].Replace("&", "&amp;");
                            strPageRefTemp = str[0].Replace("&", "&amp;");
                            break;
                        }
                    }
                }
                //生成新的ui标签
                var strUi = "";
                // A ui tag is produced only when the matched page has an alias. Otherwise strUi
                // stays empty and any existing ui tag is dropped.
                if (!String.IsNullOrEmpty(strPageAliasTemp))
                {
                    strUi = "<ui url=\"" + strPageRefTemp + "\" url-name=\"" + strPageAliasTemp + "\" />";
                }

                //使用新的ui标签替换旧的
                int iUiIndex = strOldLabel.IndexOf("<ui ");
                string strNewLabel = strOldLabel;
                // An existing ui tag is cut from "<ui " up to the next '<' after it. If no '<'
                // follows, everything from "<ui " to the end of the content is dropped.
                if (iUiIndex > -1)
                {
                    int nTempIndex = strNewLabel.IndexOf("<", iUiIndex + 4);
                    if (nTempIndex > -1)
                    {
                        strNewLabel = strNewLabel.Substring(0, iUiIndex) + strUi + strNewLabel.Substring(nTempIndex) + strLabel;
                    }
                    else
                    {
                        strNewLabel = strNewLabel.Substring(0, iUiIndex) + strUi + strLabel;
                    }
                }
                else
                {
                    strNewLabel = strNewLabel + strUi + strLabel;
                }

                //删除多余的activitycode
                if (String.IsNullOrEmpty(strPageAliasTemp))
                {
                    strNewLabel = strNewLabel.Replace(" activitycode=\"" + strPageName + "\"", "");
                }

                //替换整个标签
                strXml = strXml.Substring(0, iLabelStart) + strNewLabel + strXml.Substring(iLabelEnd + strLabel.Length);
            }
            //寻找下一个节点
            iPageStartIndex = strXml.IndexOf(strLabel, iPageStartIndex) + strLabel.Length;
            iPageStartIndex = strXml.IndexOf(strTemp, iPageStartIndex);
        }
        return strXml;
    }

    /// <summary>
    /// 加载文件/加载节点完成标识，画布视图区初始化处理
    /// </summary>
    /// <param name="page">模型中页面对象</param>
    private void AfterPageLoaded(CompositeElement page)
    {
        //页面加载完成
        if (bPageLoaded)
        {
            // bPageLoaded is reset in NewProcessByDocumentXml, so this runs once per load.
            return;
        }

        bPageLoaded = true;
        // Together with AfterDefaultNodeLoaded this runs the combined initialization exactly once,
        // after both flags are set, whichever arrives last.
        if (bDefaultNodeLoaded)
        {
            PageLoadedAndDefaultNodeLoaded(page);
        }

    }

    /// <summary>
    /// 加载默认节点完成标识，画布视图区初始化处理
    /// </summary>
    /// <param name="page">模型中页面对象</param>
    private void AfterDefaultNodeLoaded(CompositeElement page)
    {
        //页面加载完成
        if (bDefaultNodeLoaded)
        {
            return;
        }

        bDefaultNodeLoaded = true;
        if (bPageLoaded)
        {
            // Mirrors AfterPageLoaded with the roles of the two flags swapped.
            PageLoadedAndDefaultNodeLoaded(page);
        }

    }

    /// <summary>
    /// 加载文件/加载节点完成标识，画布视图区初始化处理
    /// </summary>
    /// <param name="page">模型中页面对象</param>
    private void PageLoadedAndDefaultNodeLoaded(CompositeElement page)
    {
        // Node types are renamed first so the Other0 snapshot and validation see the current
        // names.
        SetCompatibleNodeType(); //兼容老版本节点类型

        //设置其他属性Other0的值，原先应该会保持原有Other0值的信息
        SetProcessOtherXml();

        // Cleared before validation so later edits are no longer treated as XML loading.
        AppStatic.IsLoadingXmlFileToObject = false;
        //还原从XML转为流程对象状态
        if (HaveInitProcess)
        {
            //还原转换后的流程版本控制
            if (!string.IsNullOrEmpty(AppStatic.PriorProcessCode) && AppStatic.FlowChartObject != null)
            {
                AppStatic.FlowChartObject.process.Code = AppStatic.PriorProcessCode;
            }
            if (AppStatic.PriorProcessVer > 0 && AppStatic.FlowChartObject != null)
            {
                AppStatic.FlowChartObject.process.Version = AppStatic.PriorProcessVer;
            }
        }
        // Validation needs both the global open-check setting and the per-load flag set in
        // NewProcessByDocumentXml.
        if (AppStatic.CheckValidOnOpen && NewProcessByDocumentXml_NeedValid)
        {
            OperationResult
                .Do(AfterLoadedCheckValid(),
                    AfterLoadedCheckValid_a);
        }

    }

    /// <summary>加载文件完成约束检验(Asy-Part1)</summary>
    private IOperationResult<VoidResult> AfterLoadedCheckValid()
    {
        return OperationResult.InBackground(AfterLoadedCheckValid_b, null);
    }

    /// <summary>
    /// 加载文件后后约束检验和对象属性相关提示(Syn-Part2)
    /// </summary>
    private void AfterLoadedCheckValid_a(VoidResult args)
    {
        // System-level validation runs first; the load guide is then shown once and its flag
        // cleared.
        Validate(AppStatic.FlowChartObject.process, ProcessValidationType.System, true);
        if (AppStatic.ShowLoadDocumentGuide)
        {
            AppStatic.ShowLoadDocumentGuide = false;
            ObjectPropertyGuideAdd();
        }
    }

    /// <summary>
    /// 加载文件后约束检验和对象属性相关提示(Asy-Part1)后台处理
    /// </summary>
    private VoidResult AfterLoadedCheckValid_b(object objArgs)
    {
        return new VoidResult(objArgs);
    }
   

    /// <summary>设置其他属性Other0的值</summary>
    private void SetProcessOtherXml()
    {
        // Undo and both Other-change flags are paused while the page stores the process XML in
        // Other0 and clears Other1. All three prior values are restored afterwards.
        if(AppStatic.FlowChartObject.process == null ){ return; }
        var bUndo = AppStatic.PauseUndoService;
        var bPauseOtherChange0 = PauseOtherChange0;
        var bPauseOtherChange1 = PauseOtherChange1;
        AppStatic.PauseUndoService = true;
        PauseOtherChange0 = true;
        PauseOtherChange1 = true;
        AppStatic.DocumentModel.Page.Other0  = CloneTools.TryProcessObjectToXML(AppStatic.FlowChartObject.process);
        AppStatic.DocumentModel.Page.Other1 = null;
        AppStatic.PauseUndoService = bUndo;
        PauseOtherChange0 = bPauseOtherChange0;
        PauseOtherChange1 = bPauseOtherChange1;
    }

    #endregion

    /// <summary>
    /// 新建空文件（不自动启动流程实例）
    /// </summary>
    [Command]
    public void NewNullFile()
    {
        // Creates a new process without a start node. It is enabled whenever the designer is not
        // read-only.
        NewProcess(false);
    }
    public bool NewNullFileIsEnabled()
    {
        return !AppStatic.ReadOnly;
    }
    /// <summary>
    /// 新建
    /// </summary>
    [Command]
    public void NewProcess(bool bNeedStart)
    {
        // Both entries have null streams, so the process comes from GetShapeElementsInitXml and
        // the chart from the derived XML or a new document.
        var documentXml = new List<DocumentXML>
        {
            new DocumentXML() {strName = AppStatic.ChartXmlName},
            new DocumentXML() {strName = AppStatic.FlowXmlName},
        };
        AppStatic.OpenDocumentFrom = AppStatic.OpenDocumentType.NewDocument;
        NewProcessByDocumentXml(null, documentXml, bNeedStart);
    }
    public bool NewProcessIsEnabled(bool bNeedStart)
    {
        return !AppStatic.ReadOnly;
    }

    /// <summary>
    /// 从本地打开
    /// </summary>
    [Command]
    public void NewProcessFromFile()
    {
        // Saves the current code and version so that NewProcessByDocumentXml can reapply them to
        // the process loaded from file. This requires AppStatic.FlowChartObject to be non-null.
        if (AppStatic.FlowChartObject.process != null)
        {
            AppStatic.ProcessOldCode = AppStatic.FlowChartObject.process.Code;
            AppStatic.ProcessOldVer = AppStatic.FlowChartObject.process.Version;
        }
        // The dialog result arrives in NewProcessFromFile_After.
        File.OpenDocument(true,  true, null, false, null, NewProcessFromFile_After, true);
    }
    /// <summary>
    /// 在线打开文件
    /// </summary>
    /// <returns></returns>
    public bool NewProcessFromFileIsEnabled()
    {
        return !AppStatic.ReadOnly;
    }

    /// <summary>
    /// 从本地打开后执行的方法
    /// </summary>
    /// <param name="documentXml">图形对象Xml</param>
    /// <param name="strFileName">文件名</param>
    /// <param name="strError">错误描述</param>
    public void NewProcessFromFile_After(List<DocumentXML> documentXml,string strFileName, String strError)
    {
        // Only loads when the error text is null or empty and XML was returned. Local files open
        // without a start node, and every CallActivity's called element is cleared afterwards.
        if (strError == null || strError == "")
        {
            if (documentXml != null)
            {
                AppStatic.OpenDocumentFrom = AppStatic.OpenDocumentType.FromFile;
                NewProcessByDocumentXml(strFileName, documentXml, false);
                SetCallActivityNullFormFile();
            }
        }
    }
    /// <summary>
    /// Maps older node type names to current ones; any other name is left unchanged. Example:
    /// "ParalleGateway" becomes "ParallelGateway".
    /// </summary>
    private void SetCompatibleNodeType()
    {
        //兼容老版本节点类型
        if (DocumentModel != null)
        {
            for (int i = 0; i < DocumentModel.Page.Shapes.Count; i++)
            {
                if (DocumentModel.Page.Shapes[i] is FlowChartNodeBase)
                {
                    var shp = DocumentModel.Page.Shapes[i] as FlowChartNodeBase;
                    switch (shp.FlowNodeType)
                    {
                        case "Start":
                            shp.FlowNodeType = "StartEvent";
                            break;
                        case "End":
                            shp.FlowNodeType = "EndEvent";
                            break;
                        case "ApproveTask":
                            shp.FlowNodeType = "ApprovalTask"; 
                            break;
                        case "CountersignTask":
                            shp.FlowNodeType = "VoteTask";
                            break;
                        case "ExcluteGateway":
                            shp.FlowNodeType = "ExclusiveGateway";
                            break;
                        case "ParalleGateway":
                            shp.FlowNodeType = "ParallelGateway";
                            break;
                    }
                }
            }
        }
    }

    private void SetCallActivityNullFormFile()
    {
        // Every CallActivity whose CalledElement is not null has its Value set to null.
        foreach (var key in AppStatic.FlowChartObject.process.Nodes.Values)
        {
            if (key is CallActivity)
            {
                var ca = key as CallActivity;
                if (ca.CalledElement != null)
                {
                    ca.CalledElement.Value = null;
                }
            }
        }
    }

    /// <summary>
    /// 在线打开后处理
    /// </summary>
    public void GetProcessXmlById_After(GetProcessXmlAndNextCodeResult processXmlResult)
    {
        // FromDatabase keeps ReplaceXmlForDifferentBiz from running on this load.
        AppStatic.OpenDocumentFrom = AppStatic.OpenDocumentType.FromDatabase;
        if (processXmlResult != null)
        {
            if (!string.IsNullOrEmpty(processXmlResult.PriorProcessCode))
            {
                // Prior code and version go to AppStatic and to the current process. The new
                // process built below replaces that process, so they take effect again in
                // PageLoadedAndDefaultNodeLoaded.
                AppStatic.PriorProcessCode = processXmlResult.PriorProcessCode;
                if (AppStatic.FlowChartObject != null)
                {
                    AppStatic.FlowChartObject.process.Code = AppStatic.PriorProcessCode;
                }
            }
            if (processXmlResult.PriorProcessVer > 0)
            {
                AppStatic.PriorProcessVer = processXmlResult.PriorProcessVer;
                if (AppStatic.FlowChartObject != null)
                {
                    AppStatic.FlowChartObject.process.Version = AppStatic.PriorProcessVer;
                }
            }
            // A copy resets ProcessID, VersionID and ProcessVer to -1, and clears the code only
            // when ProcessVer was -1. Otherwise code and version come from the result, and
            // VersionID only when NeedGetNewProcessVersion is false.
            if (!string.IsNullOrEmpty(AppStatic.ProcessCode) || AppStatic.VersionID > 0)
            {
                //处理复制流程逻辑
                if (AppStatic.IsCopy)
                {
                    AppStatic.ProcessID = -1;
                    AppStatic.VersionID = -1;
                    if (AppStatic.ProcessVer == -1)
                    {
                        AppStatic.ProcessCode = "";
                    }
                    AppStatic.ProcessVer = -1;
                }
                else
                {
                    AppStatic.ProcessCode = processXmlResult.ProcessCode;
                    if (!AppStatic.NeedGetNewProcessVersion)
                    {
                        //version表中的ProcessVersion字段需要成为流程版本管理标识，
                        //存在并发不唯一性威胁，可通过下一步，保存时获取整体最大版本号实现流程版本控制。
                        //所以此处根据AppStatic.NeedGetNewProcessVersion，可进行版本增加或保持原始状态
                        AppStatic.VersionID = processXmlResult.ID;
                    }
                    AppStatic.ProcessVer = processXmlResult.ProcessVer;
                }

                // Both XML strings from the result become streams, so NewProcessByDocumentXml
                // takes its parse-and-open path.
                var documentXml = new List<DocumentXML>
                {
                    new DocumentXML()
                    {
                        strName = AppStatic.ChartXmlName,
                        stream = processXmlResult.strChartXml.StringToStream()
                    },
                    new DocumentXML()
                    {
                        strName = AppStatic.FlowXmlName,
                        stream = processXmlResult.strFlowXml.StringToStream()
                    },
                };
                NewProcessByDocumentXml(processXmlResult.strFileName, documentXml, false);
            }
            else
            {
                // Without a code or version ID, a new process is created, with a start node only
                // when IsNeedLoadDocument is false.
                AppStatic.DesignerModel.NewProcess(!AppStatic.IsNeedLoadDocument);
            }
        }
        // The progress indicator is hidden even when the result is null.
        UI.HideProgress(true, null);
    }

   
}
}
