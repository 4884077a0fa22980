/*
 * Keeps the designer's global state in static members. These cover the parameters that say which
 * process, version, template or business component is open and where it came from, the flags that
 * steer saving and upgrading, and references to the flow chart, the designer control and its view
 * model. Helpers read the canvas selection through DocumentModel, set text and ids on nodes and
 * connections, find flows between two units and relink transitions to their connections. Others
 * pick display values from multi-language name collections, copy or re-key dictionaries, and
 * configure the chart library's static property keys. The selection helpers and shape lookups go
 * through DocumentModel, so DesignerModel has to be set before they run.
 */
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using VALRELIO.Workflow.Chart.Diagrams;
using VALRELIO.Workflow.Chart.Diagrams.UI;
using System.Collections.ObjectModel;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.TemplateObject;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;


using System.Windows.Controls;
using VALRELIO.Workflow.Biz.Processes.Metadata.Process.ProcessModel;
using VALRELIO.Workflow.Biz.Processes.JsonDataType;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Chart.Drawing;
using VALRELIO.Workflow.Chart.Drawing.UI;
using VALRELIO.Workflow.Chart.Serialization;
using VALRELIO.Workflow.Chart.Utilities;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using Name = VALRELIO.Workflow.Process.Common.Name;
using Expression = VALRELIO.Workflow.Process.Common.Expression;

namespace VALRELIO.Workflow.Designer
{
    public static class AppStatic
    {
        /// <summary>
        /// Process types are plain strings rather than enum members, so ProcessType stores and
        /// compares them as text.
        /// </summary>
        public class ProcessTypeEnum
        {
            public static readonly string Approve = "Approve"; //审批流程
            public static readonly string Service = "Service"; //服务流程子流程
            public static readonly string Free = "Free";       //自由流程
        }
        /// <summary>
        /// OpenDocumentFrom holds one of these values and starts at FromDatabase.
        /// </summary>
        public enum OpenDocumentType
        {
            FromTemplate,
            FromFile,
            FromDatabase,
            NewDocument,
        }


        #region 处理参数

        /// <summary>
        /// Cache behind strWebRequestUrl; it stays null until the getter first derives a value or a
        /// caller assigns one.
        /// </summary>
        private static string strwebRequestUrl;

        public static string ProcessOldCode { get; set; }

        // 20120827，当流程为升级时，使用旧流程的Version（比如当前要保存为102.100，但要使用100.100查询数据库）
        // 目前只有该版本向为102时会使用
        private static int _processOldVer = -1;
        /// <summary>
        /// -1 marks that no old version has been set; ProcessVer and PriorProcessVer use the same
        /// convention.
        /// </summary>
        public static int ProcessOldVer
        {
            get
            {
                return _processOldVer;
            }
            set
            {
                _processOldVer = value;
            }
        }

        /// <summary>
        /// Within this class only IsNeedLoadDocument reads it, and that treats only "0" and "1" as
        /// kinds that can be loaded.
        /// </summary>
        public static string FileType { get; set; }

        public static long TemplateID { get; set; }
        public static string TemplateKind { get; set; }
        public static string TemplateName { get; set; }

        public static string ModuleFullCode { get; set; }
        public static string BizKind { get; set; }

        private static bool _isBizComponent = false;
        public static bool IsBizComponent
        {
            get
            {
                return _isBizComponent;
            }
            set
            {
                _isBizComponent = value;
            }
        }

        public static long VersionID { get; set; }

        public static long ProcessID { get; set; }
        public static string ProcessCode { get; set; }

        private static int _processVer = -1;
        public static int ProcessVer
        {
            get
            {
                return _processVer;
            }
            set
            {
                _processVer = value;
            }
        }

        // 流程类型：审批流程，服务流程（子流程），自由流程
        private static string _processType = ProcessTypeEnum.Approve;
        /// <summary>
        /// Starts as ProcessTypeEnum.Approve, so a designer that never sets it treats the process
        /// as an approval process.
        /// </summary>
        public static string ProcessType
        {
            get
            {
                return _processType;
            }
            set
            {
                _processType = value;
            }
        }

        private static bool _readOnly = false;
        /// <summary>
        /// The setter also copies the flag into the chart library's AppStatic.ReadOnly, which keeps
        /// the drawing layer in the same mode as the designer; writing _readOnly directly would
        /// skip that.
        /// </summary>
        public static bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
                VALRELIO.Workflow.Chart.AppStatic.ReadOnly = value;
            }
        }

        private static bool _isCopy = false;
        public static bool IsCopy
        {
            get
            {
                return _isCopy;
            }
            set
            {
                _isCopy = value;
            }
        }

        private static bool _loadXmlByProcessCode = true;
        /// <summary>
        /// IsNeedLoadDocument checks this: with FileType "0" and no VersionID, a non-empty
        /// ProcessCode triggers loading only while this is true.
        /// </summary>
        public static bool LoadXmlByProcessCode
        {
            get { return _loadXmlByProcessCode; }
            set { _loadXmlByProcessCode = value; }
        }
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        private static string _processNameLangObj = "";
        public static string ProcessNameLangObj
        {
            get { return _processNameLangObj; }
            set { _processNameLangObj = value; }
        }

        private static bool _needGetNewProcessCode = false;
        public static bool NeedGetNewProcessCode
        {
            get
            {
                return _needGetNewProcessCode;
            }
            set
            {
                _needGetNewProcessCode = value;
            }
        }

        private static bool _needGetNewProcessVersion = false;
        public static bool NeedGetNewProcessVersion
        {
            get
            {
                return _needGetNewProcessVersion;
            }
            set
            {
                _needGetNewProcessVersion = value;
            }
        }

        // 判断当前流程是否允许使用 当前模块之外的模板（目前该值只与Other0的操作有关）
        // NeedGetNewProcessVersion = true或CanInputOtherModuleTemplate = false时，表示要升级流程

        private static bool _canInputOtherModuleTemplate = true;
        public static bool CanInputOtherModuleTemplate   // 判断模板的RefModuleCode字段是否与当前流程的RefModuleCode一致
        {
            get
            {
                return _canInputOtherModuleTemplate;
            }
            set
            {
                _canInputOtherModuleTemplate = value;
            }
        }
        private static bool _haveSavedToDb = false;
        public static bool HaveSavedToDb
        {
            get
            {
                return _haveSavedToDb;
            }
            set
            {
                _haveSavedToDb = value;
            }
        }

        // 生成的XML动作或逻辑值有误，不能保存，只能升级数据库
        // _CanUpdateProcessXml设为false后，只有SaveToDbMustAfterSave为true时才能保存到数据库
        private static bool _canUpdateProcessXml = true;
        public static bool CanUpdateProcessXml
        {
            get
            {
                return _canUpdateProcessXml;
            }
            set
            {
                _canUpdateProcessXml = value;
            }
        }

        // "保存数据库"之前要保存
        private static bool _saveToDbMustAfterSave = true;
        public static bool SaveToDbMustAfterSave
        {
            get
            {
                return _saveToDbMustAfterSave;
            }
            set
            {
                _saveToDbMustAfterSave = value;
            }
        }

        // 当前打开的流程数据来自哪里（Designer初始加载时使用）
        private static OpenDocumentType _openDocumentFrom = OpenDocumentType.FromDatabase;
        public static OpenDocumentType OpenDocumentFrom
        {
            get
            {
                return _openDocumentFrom;
            }
            set
            {
                _openDocumentFrom = value;
            }
        }

        /// <summary>
        /// Templates whose ActivityType matches a node's FlowNodeType are offered next to business
        /// component activities in the choice list below; a null or empty list adds nothing.
        /// </summary>
        public static List<TemplateResult> ListTemplateData { get; set; }

        // 业务构建时的相关数据
        public static BizComponent BizComponent { get; set; }
        /// <summary>
        /// Searches BizComponent.Activitys in order and returns the first activity whose Name
        /// equals strName. It returns null when there is no component, no activity list or no
        /// match.
        /// </summary>
        public static BizComponent.Activity GetBizComponentActivity(string strName)
        {
            if (BizComponent == null || BizComponent.Activitys == null)
            {
                return null;
            }

            for (int i = 0; i < BizComponent.Activitys.Count; i++)
            {
                BizComponent.Activity activity = BizComponent.Activitys[i];
                if (activity.Name == strName)
                {
                    return activity;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the choice list for the node whose shape id is given. Each business component
        /// activity of the node's FlowNodeType gives an entry with Name "0" and the activity name
        /// as Value. Each matching template gives an entry with Name "1" and its content text as
        /// Value. BizComponentActivityAndTemplateChanged reads that Name flag back. An unknown id,
        /// or a shape that is not a FlowChartNodeBase, gives an empty list.
        /// </summary>
        public static List<EnumDataType> GetBizComponentActivityAndTemplateListByType(string id)
        {
            List<EnumDataType> newlistActivity = new List<EnumDataType>();
            Element shape = DocumentModel.TryGetShapeById(id);
            if (shape == null)
            {
                return newlistActivity;
            }

            FlowChartNodeBase curNode = shape as FlowChartNodeBase;
            if (curNode == null)
            {
                return newlistActivity;
            }

            if (BizComponent != null && BizComponent.Activitys != null && BizComponent.Activitys.Count > 0)
            {
                for (int i = 0; i < BizComponent.Activitys.Count; i++)
                {
                    BizComponent.Activity activity = BizComponent.Activitys[i];
                    if (activity.ActivityType == curNode.FlowNodeType)
                    {
                        newlistActivity.Add(new EnumDataType()
                        {
                            Value = activity.Name,
                            Name = "0",
                            Alias = activity.Alias,
                        });
                    }
                }
            }

            if (ListTemplateData != null && ListTemplateData.Count > 0)
            {
                for (int i = 0; i < ListTemplateData.Count; i++)
                {
                    if (ListTemplateData[i].ActivityType == curNode.FlowNodeType)
                    {
                        newlistActivity.Add(new EnumDataType()
                        {
                            Value = ListTemplateData[i].Content.ToString(),
                            Name = "1",
                            Alias = ListTemplateData[i].Name,
                        });
                    }
                }
            }

            // The blank entry goes first only when there is something to choose, so the user can
            // return to no selection; an empty list stays empty. Example: one matching activity
            // and one matching template give three entries: blank, activity, template.
            if (newlistActivity.Count > 0)
            {
                newlistActivity.Insert(0, new EnumDataType() { Value = "", Alias = " " });
            }

            return newlistActivity;
        }

        /// <summary>
        /// Applies a choice from the list above to node. An empty Value clears node.ActivityCode
        /// and returns null. Name "0" initialises the node from the business component activity of
        /// that name. Any other Name treats Value as template XML.
        /// </summary>
        public static List<DialogTabReLoad.ChangedTargetEnum> BizComponentActivityAndTemplateChanged(Node node, EnumDataType NewSelectedData)
        {
            if (string.IsNullOrEmpty(NewSelectedData.Value))
            {
                node.ActivityCode = null;
                return null;
            }

            // Passed by ref to the DesignerModel initialisers; the value they leave in it is not
            // read here.
            bool blOldShowInput = false;
            if (NewSelectedData.Name == "0")
            {
                return DesignerModel.ShapeElementsInitXml_Activity(node, NewSelectedData.Value, ref blOldShowInput);
            }
            else
            {
                if (!string.IsNullOrEmpty(NewSelectedData.Value))
                {
                    // Loading the template XML into the node can overwrite its Code, so the old
                    // Code is saved first and put back afterwards.
                    string strOldCode = node.Code;
                    CloneTools.TryProcessXMLToObject(NewSelectedData.Value, node);
                    node.Code = strOldCode;
                }
                return DesignerModel.ShapeElementsInitXml_Template(node, NewSelectedData.Value, ref blOldShowInput);
            }
        }

        public static string PriorProcessCode { get; set; }

        private static int _priorProcessVer = -1;
        public static int PriorProcessVer
        {
            get
            {
                return _priorProcessVer;
            }
            set
            {
                _priorProcessVer = value;
            }
        }
        // 保存时只保存(ProcessCode,)ProcessVersion，保存到新文件；
        private static bool _showLoadDocumentGuide = false;
        public static bool ShowLoadDocumentGuide
        {
            get
            {
                return _showLoadDocumentGuide;
            }
            set
            {
                _showLoadDocumentGuide = value;
            }
        }
        // "如果FileType是0，用Document文档自身；如果FileType是1，就要用TemplateXml。得到的XML后，进行初始化"
        public static bool IsNeedLoadDocument
        {
            // Example: FileType "0", VersionID 0, LoadXmlByProcessCode true and a non-empty
            // ProcessCode returns true; the same with an empty ProcessCode returns false. A null
            // or unknown FileType matches no case and returns false.
            get
            {
                switch (FileType)
                {
                    case "0":
                        if (VersionID > 0 || (LoadXmlByProcessCode && !string.IsNullOrEmpty(ProcessCode))) // 从数据库加载
                        {
                            return true;
                        }
                        break;
                    case "1":
                        if (TemplateID > 0)
                        {
                            return true;
                        }
                        break;
                }

                return false;
            }
        }
        private static bool _checkValidOnOpen = true;
        public static bool CheckValidOnOpen     // 加载时是否验证，不忽略警告
        {
            get
            {
                return _checkValidOnOpen;
            }
            set
            {
                _checkValidOnOpen = value;
            }
        }

        /// <summary>
        /// On first read it cuts the character count of "/ClientBin/VALRELIO.Workflow.Designer.xap"
        /// off the end of the host source string. Only the length is used; the text is never
        /// compared. The result is cached, and an assigned value replaces it.
        /// </summary>
        public static string strWebRequestUrl
        {
            get
            {
                if (strwebRequestUrl == null)
                {
                    strwebRequestUrl = Application.Current.Host.Source.OriginalString.Substring(0, Application.Current.Host.Source.OriginalString.Length - "/ClientBin/VALRELIO.Workflow.Designer.xap".Length);
                }
                return strwebRequestUrl;
            }
            set
            {
                strwebRequestUrl = value;
            }
        }

        private static bool _autoShowGuideDialog = true;
        public static bool AutoShowGuideDialog
        {
            get
            {
                return _autoShowGuideDialog;
            }
            set
            {
                _autoShowGuideDialog = value;
            }
        }
        #endregion

        #region 全局对象

        public static FlowChart FlowChartObject { get; set; }
        public static DesignerControl Designer { get; set; }
        /// <summary>
        /// DocumentModel is read through this object, so while it is null DocumentModel is null
        /// too.
        /// </summary>
        public static DesignerViewModel DesignerModel { get; set; }
        public static DocumentViewModel DocumentModel
        {
            get
            {
                if (DesignerModel == null) return null;
                return DesignerModel.DocumentModel;
            }
        }
        #endregion

        #region 全局方法

        /// <summary>
        /// Counts every selected item. It reads DocumentModel without a null check, so
        /// DesignerModel must already be set.
        /// </summary>
        public static int CurrentOneObjectCount
        {
            get
            {
                return DocumentModel.SelectionService.Selection.Count;
            }
        }

        /// <summary>
        /// The getter returns an element only when exactly one item is selected; no selection or
        /// several items give null. The setter passes the value to SelectionService.Select.
        /// </summary>
        public static Element CurrentOneObject
        {
            get
            {
                if (DocumentModel.SelectionService.Selection.Count == 1)                                                // 判断是否只选中了一个控件
                {
                    return DocumentModel.SelectionService.Selection[0] as Element;
                }
                return null;
            }
            set
            {
                DocumentModel.SelectionService.Select(value);
            }
        }
        /// <summary>
        /// Builds a new list on every read, in selection order. A selected item that is not an
        /// Element becomes a null entry through the as cast.
        /// </summary>
        public static List<Element> CurrentAllObject              // 取得控件中已选中对象集
        {
            get
            {
                List<Element> curS = new List<Element>();

                for (int i = 0; i < DocumentModel.SelectionService.Selection.Count; i++)
                {
                    curS.Add(DocumentModel.SelectionService.Selection[i] as Element);
                }

                return curS;
            }
        }

        /// <summary>
        /// Returns FlowNodeType for a single selected node and FlowLineType for a single selected
        /// connection. Any other element, or a selection that is not exactly one item, gives an
        /// empty string.
        /// </summary>
        public static string CurrentOneActivityType
        {
            get
            {
                if (CurrentOneObject == null)
                {
                    return "";
                }

                if (CurrentOneObject is FlowChartNodeBase)
                {
                    return (CurrentOneObject as FlowChartNodeBase).FlowNodeType;
                }
                else if (CurrentOneObject is FlowCharConnectBase)
                {
                    return (CurrentOneObject as FlowCharConnectBase).FlowLineType;
                }

                return "";
            }
        }

        /// <summary>
        /// The three CheckUnitID overloads forward unchanged to the chart library's AppStatic.
        /// </summary>
        public static bool CheckUnitID(string strNewUnitID, string strOldUnitID = null)
        {
            return VALRELIO.Workflow.Chart.AppStatic.CheckUnitID(strNewUnitID, strOldUnitID);
        }

        public static bool CheckUnitID(Element elemObj)
        {
            return VALRELIO.Workflow.Chart.AppStatic.CheckUnitID(elemObj);
        }
        public static bool CheckUnitID(string strNewUnitID)
        {
            return VALRELIO.Workflow.Chart.AppStatic.CheckUnitID(strNewUnitID);
        }


        /// <summary>
        /// The shape is looked up only when an id is given. With no id, or when the lookup yields
        /// null, SetNodeTextByNode falls back to the single selected element.
        /// </summary>
        public static void SetNodeTextById(string sText, string id = null)
        {
            Element elem = null;
            if (id != null)
                elem = DocumentModel.TryGetShapeById(id);
            SetNodeTextByNode(sText, elem);
        }

        /// <summary>
        /// Only nodes and connections take the text. Other element kinds, and an empty or multiple
        /// selection, leave everything unchanged.
        /// </summary>
        public static void SetNodeTextByNode(string sText, Element elem = null)
        {
            if (elem == null)
                elem = CurrentOneObject;

            if (elem == null) return;

            if (elem is FlowChartNodeBase)
            {
                (elem as FlowChartNodeBase).Text = sText;
            }
            else if (elem is FlowCharConnectBase)
            {
                (elem as FlowCharConnectBase).Text = sText;
            }
        }

        public static void SetNodeIDById(string sID, string id = null)
        {
            Element elem = null;
            if (id != null)
                elem = DocumentModel.TryGetShapeById(id);
            SetNodeIDByNode(sID, elem);
        }

        /// <summary>
        /// Unlike SetNodeTextByNode, an element that is neither a node nor a connection still gets
        /// its ObjectID set, through the base Element.
        /// </summary>
        public static void SetNodeIDByNode(string sID, Element elem = null)
        {
            if (elem == null)
                elem = CurrentOneObject;

            if (elem == null) return;

            if (elem is FlowChartNodeBase)
            {
                (elem as FlowChartNodeBase).ObjectID = sID;
            }
            else if (elem is FlowCharConnectBase)
            {
                (elem as FlowCharConnectBase).ObjectID = sID;
            }
            else if(elem != null)
            {
                elem.ObjectID = sID;
            }
        }
        /// <summary>
        /// Sets the text on every selected node and connection and skips other kinds. Each read of
        /// CurrentAllObject inside the loop rebuilds the list from the selection.
        /// </summary>
        public static void SetAllCurrentObjectText(string sText)   // 设置控件中已选中对象集的显示文本值
        {
            for (int i = 0; i < CurrentAllObject.Count; i++)
            {
                if (CurrentAllObject[i] is FlowChartNodeBase)
                {
                    (CurrentAllObject[i] as FlowChartNodeBase).Text = sText;
                }
                else if (CurrentAllObject[i] is FlowCharConnectBase)
                {
                    (CurrentAllObject[i] as FlowCharConnectBase).Text = sText;
                }
            }
        }
        /// <summary>
        /// Returns the flows that leave node1 and enter node2 by matching node1.OutputFlows against
        /// node2.InputFlows with object.Equals. A null unit on either side gives an empty list.
        /// </summary>
        public static List<SequenceFlow> TryGetSequenceFlowBetweenNode(Unit node1, Unit node2)
        {
            List<SequenceFlow> listflow = new List<SequenceFlow>();
            if (node1 == null || node2 == null)
            {
                return listflow;
            }


            List<SequenceFlow> listflow1 = node1.OutputFlows;
            List<SequenceFlow> listflow2 = node2.InputFlows;



            for (int i = 0; i < listflow1.Count; i++)
            {
                for (int j = 0; j < listflow2.Count; j++)
                {
                    // The break stops at the first match, so each output flow is added at most
                    // once even if node2 lists it twice. Results keep node1's output order.
                    if (object.Equals(listflow1[i], listflow2[j]))
                    {
                        listflow.Add(listflow1[i]);
                        break;
                    }
                }
            }


            return listflow;
        }

        /// <summary>
        /// Maps each flow between the two units to its canvas connection, using the flow's Code as
        /// the shape id. Flows with no such shape are left out, so the list can be shorter than the
        /// flow list.
        /// </summary>
        public static List<FlowCharConnectBase> TryGetFlowCharConnectBetweenNode(Unit node1, Unit node2)
        {
            List<FlowCharConnectBase> FlowCharConnectBaselist = new List<FlowCharConnectBase>();
            if (node1 == null || node2 == null)
            {
                return FlowCharConnectBaselist;
            }

            List<SequenceFlow> listflow = TryGetSequenceFlowBetweenNode(node1, node2);
            foreach (SequenceFlow flow in listflow)
            {
                FlowCharConnectBase conn = DocumentModel.TryGetShapeById(flow.Code) as FlowCharConnectBase;
                if (conn != null)
                {
                    FlowCharConnectBaselist.Add(conn);
                }
            }

            return FlowCharConnectBaselist;
        }

        // 20111121 add ---b
        public static List<SimpleEntity> TryGetBizComponentEvents()
        {
            if (BizComponent == null) return null;

            return BizComponent.EntityEvents;
        }

        public static SimpleEntity TryGetBizComponentMasterEntity()
        {
            if (BizComponent == null) return null;

            return BizComponent.MasterEntity;
        }
        // 20111121 add ---e

        // 20120914 使用AppStatic.FlowChartObject.process中的数据
        // 设置LinkData：Transition之间的关系（Java中该操作放到了画布转XML时，而这里修改了数据信息，应该放到这里执行）
        public static void ProcessTransitionLink()
        {
            // Recomputes Source and Target of the process's own transitions from the canvas. Each
            // pair is cleared first, then set from the units under the connection's two ends,
            // which are found by the ends' ObjectID.
            List<Transition> listTran = FlowChartObject.process.GetSelfTransitions();

            for (int i = 0; i < listTran.Count; i++)
            {
                Transition tran = listTran[i];

                tran.Source = null;
                tran.Target = null;

                // A transition whose Code matches no connection shape keeps both ends null after
                // the reset above.
                FlowCharConnectBase conn = DocumentModel.TryGetShapeById(tran.Code) as FlowCharConnectBase;
                if (conn != null)
                {
                    // Index 0 is taken as the source end and index 1 as the target end. An end
                    // that is not attached leaves that side null.
                    List<Element> e = (conn as TextConnectionBase).GetConnectNode();

                    if (e[0] != null)
                    {
                        tran.Source = FlowChartObject.process.TryGetUnitByID(e[0].ObjectID, true);
                    }

                    if (e[1] != null)
                    {
                        tran.Target = FlowChartObject.process.TryGetUnitByID(e[1].ObjectID, true);
                    }

                    // Ends that lie in different containers count as no link, and both are cleared
                    // again. A transition therefore never keeps both ends set on units of
                    // different containers.
                    if (tran.Source != null && tran.Target != null)
                    {
                        if (tran.Source.Container != tran.Target.Container)
                        {
                            tran.Source = null;
                            tran.Target = null;
                        }
                    }
                }

            }
        }


        #region 获取界面名字值，默认值
        // 用于NameDictionary 的 Value值
        public static string DefaultLanguageValue(ObservableCollection<Name> names, string sValue = null)
        {
            // Picks the display value and, when sValue is given, writes it back. The first entry
            // whose Lang equals the current UI culture wins and stops the scan. Otherwise the
            // first other-language entry with a non-empty value is used, then a blank-Lang entry.
            // Example: under culture zh-CN, entries ("", "A") and ("en-US", "B") give "B" at index
            // 1. Calling with sValue "C" sets that entry's Value to "C" and returns "C". Every
            // Name needs a non-null Lang, because Lang.Trim() is called on it.
            int iAndLang = -1;   //无语言时
            string sAndLang = "";

            int iLang = -1;       //第一个语言时
            string sLang = "";

            int iSelLang = -1;    //取当前选定语言时
            string sSelLang = "";

            for (int i = 0; i < names.Count; i++)
            {
                if (names[i].Lang.Trim() == "")
                {
                    // A blank-Lang entry is recorded only while the value recorded so far is
                    // blank, so a later blank-Lang entry replaces an earlier empty one.
                    if (sAndLang.Trim() == "")
                    {
                        iAndLang = i;
                        sAndLang = names[i].Value;
                    }
                }
                else
                {
                    if (names[i].Lang == System.Globalization.CultureInfo.CurrentUICulture.Name)
                    {
                        iSelLang = i;
                        sSelLang = names[i].Value;
                        break;
                    }
                    else
                    {
                        if (sLang == "")
                        {
                            iLang = i;
                            sLang = names[i].Value;
                        }
                    }

                }
            }

            // This also runs when a current-culture entry exists but its value is blank. Its index
            // is kept while the value falls back, so a later sValue overwrites that entry.
            if (sSelLang.Trim() == "")
            {
                iSelLang = iSelLang == -1 ? (iLang != -1 ? iLang : iAndLang) : iSelLang;
                sSelLang = sLang.Trim() != "" ? sLang : sAndLang;
            }

            // A trimmed sValue equal to the chosen value changes nothing. A different one becomes
            // the result in trimmed form. The chosen entry is removed when sValue is blank, and
            // otherwise its Value is set to sValue untrimmed.
            if (sValue != null)
            {
                if (sValue.Trim() != sSelLang.Trim())
                {
                    sSelLang = sValue.Trim();

                    if (iSelLang > -1)
                    {
                        if (sValue.Trim() == "")
                        {
                            names.RemoveAt(iSelLang);
                        }
                        else
                        {
                            names[iSelLang].Value = sValue;
                        }
                    }
                }
            }

            // A collection that started empty, or was emptied by the removal above, gets sValue
            // stored under the current UI culture. A whitespace-only sValue also counts as
            // non-empty here.
            if (names.Count == 0 && !string.IsNullOrEmpty(sValue))
            {
                names.Add(new Name { Lang = System.Globalization.CultureInfo.CurrentUICulture.Name, Value = sValue });
            }

            return sSelLang;
        }

        // 用于Name类型的Dictionary值
        public static string DefaultLanguageValue(Dictionary<string, Name> nameDictionary, string sValue = null)
        {
            // Follows the same selection rules as the collection overload. It keeps the chosen
            // entry's Lang instead of an index and edits the dictionary by that key, so the
            // dictionary must be keyed by each Name's Lang. A null dictionary returns an empty
            // string.
            string sLang_HaveAppeared = null;   //无语言时
            string sLang1_HaveAppeared = "";

            string sLang_AndLang = null;       //第一个语言时
            string sLang1_AndLang = "";

            string sLang_CurSelLang = null;    //取当前选定语言时
            string sLang1_CurSelLang = "";

            if (nameDictionary == null) return "";

            var enumerator = nameDictionary.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Name name = enumerator.Current;
                // A blank-Lang entry records its own blank Lang rather than null, so the fallback
                // below can still reach it by key.
                if (name.Lang.Trim() == "")
                {
                    if (sLang1_HaveAppeared.Trim() == "")
                    {
                        sLang_HaveAppeared = name.Lang;
                        sLang1_HaveAppeared = name.Value;
                    }
                }
                else
                {
                    if (name.Lang == System.Globalization.CultureInfo.CurrentUICulture.Name)
                    {
                        sLang_CurSelLang = name.Lang;
                        sLang1_CurSelLang = name.Value;
                        break;
                    }
                    else
                    {
                        if (sLang1_AndLang == "")
                        {
                            sLang_AndLang = name.Lang;
                            sLang1_AndLang = name.Value;
                        }
                    }

                }
            }

            if (sLang1_CurSelLang.Trim() == "")
            {
                sLang_CurSelLang = sLang_CurSelLang == null ? (sLang_AndLang != null ? sLang_AndLang : sLang_HaveAppeared) : sLang_CurSelLang;
                sLang1_CurSelLang = sLang1_AndLang.Trim() != "" ? sLang1_AndLang : sLang1_HaveAppeared;
            }

            if (sValue != null)
            {
                if (sValue.Trim() != sLang1_CurSelLang.Trim())
                {
                    sLang1_CurSelLang = sValue.Trim();

                    // This is null only when the dictionary had no entries. In that case nothing
                    // is edited here, and the add below stores sValue.
                    if (sLang_CurSelLang != null)
                    {
                        if (sValue.Trim() == "")
                        {
                            nameDictionary.Remove(sLang_CurSelLang);
                        }
                        else
                        {
                            nameDictionary[sLang_CurSelLang].Value = sValue;
                        }
                    }
                }
            }

            if (nameDictionary.Count == 0 && !string.IsNullOrEmpty(sValue))
            {
                nameDictionary.Add(System.Globalization.CultureInfo.CurrentUICulture.Name, new Name { Lang = System.Globalization.CultureInfo.CurrentUICulture.Name, Value = sValue });
            }

            return sLang1_CurSelLang;
        }

        /// <summary>
        /// Looks only for an exact match on the current UI culture, with no fallback, and returns
        /// null when no entry matches.
        /// </summary>
        public static string GetDefaultLanguageValue(ObservableCollection<Name> names)
        {
            for (int i = 0; i < names.Count; i++)
            {
                if (names[i].Lang == System.Globalization.CultureInfo.CurrentUICulture.Name)
                {
                    return names[i].Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Does the same lookup over the dictionary's values and ignores the keys.
        /// </summary>
        public static string GetDefaultLanguageValue(Dictionary<string, Name> nameDictionary)
        {
            var enumerator = nameDictionary.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Lang == System.Globalization.CultureInfo.CurrentUICulture.Name)
                {
                    return enumerator.Current.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the name lookups, a null dictionary or a missing match gives an empty string
        /// instead of null.
        /// </summary>
        public static string GetDefaultExpressValue(Dictionary<string, Expression> expressDictionary)
        {
            if (expressDictionary == null) return "";
            var enumerator = expressDictionary.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Lang == System.Globalization.CultureInfo.CurrentUICulture.Name)
                {
                    return enumerator.Current.Value;
                }
            }

            return "";
        }

        #endregion

        /// <summary>
        /// Fills dest with clones of every source key and value. dest is created when null and
        /// otherwise cleared in place, so other holders of that instance see the new content. Each
        /// value is fetched with the cloned key, so an entry is copied only when that clone is
        /// equal to the original key.
        /// </summary>
        public static void CopyCollection<T1, T2>(Dictionary<T1, T2> srcDictionary, ref Dictionary<T1, T2> dest)
        {
            if (dest == null)
            {
                dest = new Dictionary<T1, T2>();
            }
            else
            {
                dest.Clear();
            }

            var e = srcDictionary.Keys.GetEnumerator();
            while (e.MoveNext())
            {
                T1 t10 = e.Current;
                T1 t11 = (T1)CloneClass.Clone(t10);
                T2 t2;
                if (srcDictionary.TryGetValue(t11, out t2))
                {
                    t2 = (T2)CloneClass.Clone(t2);
                    dest.Add(t11, t2);
                }
            }
        }

        /// <summary>
        /// Uses the same pattern for an ObservableCollection: dest is created or cleared in place,
        /// then receives a clone of each item in source order. Clear and each Add raise the
        /// collection's change notifications.
        /// </summary>
        public static void CopyCollection<T>(ObservableCollection<T> srcDictionary, ref ObservableCollection<T> dest)
        {
            if (dest == null)
            {
                dest = new ObservableCollection<T>();
            }
            else
            {
                dest.Clear();
            }

            for (int i = 0; i < srcDictionary.Count; i++)
            {
                T value = srcDictionary[i];
                dest.Add((T)CloneClass.Clone(value));
            }
        }

        /// <summary>
        /// Moves the value stored under strOldKey to strNewKey. Nothing happens when either key is
        /// null, the keys are equal, or the old key is missing or holds null. strNewKey must not
        /// already be present, because Add rejects a duplicate key.
        /// </summary>
        public static void UpdateDictionary<T1, T2>(Dictionary<T1, T2> dictionary, T1 strOldKey, T1 strNewKey)
        {
            if (strNewKey == null || strOldKey == null || object.Equals(strNewKey, strOldKey)) return;

            T2 t2;
            if (dictionary.TryGetValue(strOldKey, out t2) && t2 != null)
            {
                dictionary.Remove(strOldKey);
                dictionary.Add(strNewKey, t2);

                // For an IOwnerAware value under a string key, the last occurrence of the old key
                // inside MemberName is replaced as well. Example: MemberName "Task1.Name", old key
                // "Task1" and new key "Task2" give "Task2.Name".
                if (t2 is IOwnerAware && strOldKey is string)
                {
                    IOwnerAware iO = t2 as IOwnerAware;

                    string strOldName = iO.MemberName;
                    int iIndex = strOldName.LastIndexOf(strOldKey.ToString());

                    iO.MemberName = strOldName.Substring(0, iIndex) + strNewKey + strOldName.Substring(iIndex + strOldKey.ToString().Length);
                }
            }
        }

        /// <summary>
        /// Changes static property keys of the chart element types, so the settings apply to every
        /// element and page of those types, not to one document. The first group keeps layout and
        /// styling properties out of saved files. The next sets bold text and centred placement as
        /// defaults. The last two groups keep the listed properties out of the undo list and turn
        /// undo off for the page settings.
        /// </summary>
        public static void SetPropertyWriteToFile()
        {
            // Element属性-文件
            Element.SetOtherPropertyCanWrite(false, true);

            // LineElementBase属性-文件
            LineElementBase.StartPointPropertyKey.CanWriteToFile = false;
            LineElementBase.EndPointPropertyKey.CanWriteToFile = false;

            // Page属性-文件
            Page.DrawingMeasureUnitPropertyKey.CanWriteToFile = false;
            Page.GridSpacingPropertyKey.CanWriteToFile = false;
            Page.PageOrientationPropertyKey.CanWriteToFile = false;
            Page.PaperSizePropertyKey.CanWriteToFile = false;
            Page.ShowGridPropertyKey.CanWriteToFile = false;
            Page.SnapToGridPropertyKey.CanWriteToFile = false;

            Page.DocumentPageWidthPropertyKey.CanWriteToFile = false;
            Page.DocumentPageHeightPropertyKey.CanWriteToFile = false;
            Page.ShowPageGridPropertyKey.CanWriteToFile = false;
            Page.PageGridWidthPropertyKey.CanWriteToFile = false;
            Page.PageGridHeightPropertyKey.CanWriteToFile = false;

            // RectangleBase属性-文件
            RectangleBase.RotationPropertyKey.CanWriteToFile = false;

            // RectanglePrimitive属性-文件
            RectanglePrimitive.CornerRadiusPropertyKey.CanWriteToFile = false;

            // VisualElement属性-文件
            VisualElement.OpacityPropertyKey.CanWriteToFile = false;
            VisualElement.StrokePatternPropertyKey.CanWriteToFile = false;
            VisualElement.StrokePropertyKey.CanWriteToFile = false;
            VisualElement.StrokeWidthPropertyKey.CanWriteToFile = false;

            // PictureBlock属性-文件
            PictureBlock.ImageStreamPropertyKey.CanWriteToFile = false;

            // TextConnectionBase属性-文件
            TextConnectionBase.CornerRadiusPropertyKey.CanWriteToFile = false;
            TextConnectionBase.CustomRoutePropertyKey.CanWriteToFile = false;
            TextConnectionBase.EndCapPropertyKey.CanWriteToFile = false;
            TextConnectionBase.StartCapPropertyKey.CanWriteToFile = false;

            // Connection属性-文件
            Connection.IsBoldPropertyKey.DefaultValue = true;

            // TextBlockBase属性-文件
            TextBlockBase.IsBoldPropertyKey.DefaultValue = true;
            TextBlockBase.TextPlacementPropertyKey.DefaultValue = TextPlacement.Center;

            //不可进入撤消队列
            //Element的属性
            Element.Other0PropertyKey.CanInUndoList = false;
            Element.Other1PropertyKey.CanInUndoList = false;
            Element.Other2PropertyKey.CanInUndoList = false;
            Element.Other3PropertyKey.CanInUndoList = false;
            Element.Other4PropertyKey.CanInUndoList = false;
            Element.Other5PropertyKey.CanInUndoList = false;
            Element.Other6PropertyKey.CanInUndoList = false;
            Element.Other7PropertyKey.CanInUndoList = false;
            Element.Other8PropertyKey.CanInUndoList = false;
            Element.Other9PropertyKey.CanInUndoList = false;

            Element.ParentNodeIDPropertyKey.CanInUndoList = false;

            //LineElementBase的属性-文件
            LineElementBase.StartPointPropertyKey.CanInUndoList = false;
            LineElementBase.EndPointPropertyKey.CanInUndoList = false;

            //Page的属性-文件
            Page.DrawingMeasureUnitPropertyKey.CanInUndoList = false;
            Page.GridSpacingPropertyKey.CanInUndoList = false;
            Page.PageOrientationPropertyKey.CanInUndoList = false;
            Page.PaperSizePropertyKey.CanInUndoList = false;
            // Scale is not in the file group above, but it is still kept out of the undo list here
            // and off undo below.
            Page.ScalePropertyKey.CanInUndoList = false;
            Page.ShowGridPropertyKey.CanInUndoList = false;
            Page.SnapToGridPropertyKey.CanInUndoList = false;
            Page.DocumentPageWidthPropertyKey.CanInUndoList = false;
            Page.DocumentPageHeightPropertyKey.CanInUndoList = false;
            Page.ShowPageGridPropertyKey.CanInUndoList = false;
            Page.PageGridWidthPropertyKey.CanInUndoList = false;
            Page.PageGridHeightPropertyKey.CanInUndoList = false;

            //不使用undoredo
            Page.DrawingMeasureUnitPropertyKey.CanUndo = false;
            Page.GridSpacingPropertyKey.CanUndo = false;
            Page.PageOrientationPropertyKey.CanUndo = false;
            Page.PaperSizePropertyKey.CanUndo = false;
            Page.ScalePropertyKey.CanUndo = false;
            Page.ShowGridPropertyKey.CanUndo = false;
            Page.SnapToGridPropertyKey.CanUndo = false;
            Page.DocumentPageWidthPropertyKey.CanUndo = false;
            Page.DocumentPageHeightPropertyKey.CanUndo = false;
            Page.ShowPageGridPropertyKey.CanUndo = false;
            Page.PageGridWidthPropertyKey.CanUndo = false;
            Page.PageGridHeightPropertyKey.CanUndo = false;
        }

        /// <summary>
        /// Writes into the chart library's shared AppStatic, so the setting applies process-wide
        /// rather than to one document.
        /// </summary>
        public static void SetChartAppStatic()
        {
            // Alt键复制
            VALRELIO.Workflow.Chart.AppStatic.CreateObject.CopyObjectByAlt = true;
        }
        #endregion
    }
}
