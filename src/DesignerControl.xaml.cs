/*
 * Hosts the workflow designer. The constructor builds the diagram container and view model,
 * publishes them through AppStatic and the page script bridge, adds the guide and property items
 * to the shape popup menu, fills the toolbox from a style XML, and hides editing controls for
 * read-only or template modes. When the layout root loads, and only if BNeedLoadDocument is set,
 * the chart callbacks are wired and then a process or template is requested from the server or a
 * new process is created. The view model behind the "ModelSource" resource is shared by the ribbon
 * gallery handlers, which bind gallery buttons to named document commands, and by the property
 * commands that UpdateDesignCommands refreshes. The undo and redo galleries keep a hover index so
 * that hovering an entry checks it and every entry before it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Resources;
using System.Windows.Controls.Primitives;
using VALRELIO.Workflow.Chart.Properties;

using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO.IsolatedStorage;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows.Controls;
using Divelements.SandRibbon;
using VALRELIO.Workflow.Biz.Processes.JsonDataType;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Chart.Diagrams;
using VALRELIO.Workflow.Chart.Diagrams.DataModel;
using VALRELIO.Workflow.Chart.Diagrams.UI;
using VALRELIO.Workflow.Chart.Drawing;
using VALRELIO.Workflow.Chart.Geometry;
using VALRELIO.Workflow.Chart.HistoryTracking;
using VALRELIO.Workflow.Chart.IO;
using VALRELIO.Workflow.Chart.IO.Readers;
using VALRELIO.Workflow.Chart.Markup;
using VALRELIO.Workflow.Chart.MVVM;
using VALRELIO.Workflow.Chart.OutlineArea;
using VALRELIO.Workflow.Chart.UndoRedo;

using System.Linq;
using System.Xml.Linq;
using VALRELIO.Workflow.Designer.Properties;
using VALRELIO.Workflow.Biz.Authority.Entities;

namespace VALRELIO.Workflow.Designer
{
    public partial class DesignerControl : UserControl
    {
        /// <summary>
        /// Gate read by LayoutRoot_Loaded. While it is false, the Loaded event does nothing, so it
        /// must be set before the layout root finishes loading.
        /// </summary>
        private bool bNeedLoadDocument = false;
        public bool BNeedLoadDocument
        {
            get { return this.bNeedLoadDocument; }
            set { this.bNeedLoadDocument = value; }
        }
        /// <summary>
        /// Holds the commands behind the guide and property menu items that the constructor
        /// creates, so UpdateDesignCommands can make them re-query their enabled state.
        /// </summary>
        private List<DelegateCommand> Commands = new List<DelegateCommand>();

        #region public DesignerControl()
        public DesignerControl()
        {
            InitializeComponent();
            TextBoxMenu.SetSilverlightNoMenu(this);
            AppStatic.Designer = this;
            List<Assembly> lstAss = new List<Assembly>();
            // Only the assembly that holds FlowChartNodeBase is handed to the container startup.
            lstAss.Add(typeof(FlowChartNodeBase).Assembly);

            // DesignerBaseAppStart receives the layout root by reference together with that
            // assembly list, and the view model is built around the container it returns.
            Container theContainer = DesignerBaseApp.DesignerBaseAppStart(ref this.LayoutRoot, lstAss, false);
            // DesignerSource later reads this same resource lazily, so the ribbon bindings and the
            // property commands all reach the model set here.
            DesignerViewModelSource test = this.Resources["ModelSource"] as DesignerViewModelSource;
            test.Model = new DesignerViewModel(theContainer);
            // AppStatic.DesignerModel must be assigned here, before the toolbox section, because
            // that section calls JSGetStyleXml through it.
            AppStatic.DesignerModel = test.Model;
            #region js through model adjust control
            // Makes the model reachable from the hosting page's script under the name
            // designerModel.
            HtmlPage.TryRegisterScriptableObject("designerModel", test.Model);
            #endregion



            Ribbon.ActivateProduct("<SANDRIBBON_LICENSE_KEY>");

            #region  属性与向导菜单

            // Two extra entries go into the shape popup menu: the guide item at Index 0 and the
            // bold property item at Index 1. Each is backed by a DelegateCommand whose enabled
            // check goes through the view model.
            List<SetOtherMenu> otherMenus = new List<SetOtherMenu>();
            SetOtherMenu pwItem = new SetOtherMenu();
            pwItem.MenuItem = new System.Windows.Controls.MenuItem();
            pwItem.MenuItem.Header = " 向导";
            pwItem.MenuItem.Name = "PropertyGuide";
            // The command is also stored in Commands so that UpdateDesignCommands can refresh
            // whether it is enabled.
            DelegateCommand commandPW = new DelegateCommand(() => this.ObjectPropertyGuide(), () => this.ObjectPropertyGuideIsEnabled());
            pwItem.MenuItem.Command = commandPW;
            pwItem.Index = 0;
            pwItem.MenuItemPic = @"/VALRELIO.Workflow.Designer;component/images/chartImages/PropertyWizard.png";
            otherMenus.Add(pwItem);
            Commands.Add(commandPW);
            SetOtherMenu propertyItem = new SetOtherMenu();
            propertyItem.MenuItem = new System.Windows.Controls.MenuItem();
            propertyItem.MenuItem.Header = " 属性";
            propertyItem.MenuItem.FontWeight = FontWeights.Bold;
            propertyItem.MenuItem.Name = "PropertyAll";
            DelegateCommand commandProperty = new DelegateCommand(() => this.ObjectPropertyAll(), () => this.ObjectPropertyAllIsEnabled());
            propertyItem.MenuItem.Command = commandProperty;
            propertyItem.Index = 1;
            propertyItem.MenuItemPic = @"/VALRELIO.Workflow.Designer;component/images/chartImages/Property.png";
            otherMenus.Add(propertyItem);
            Commands.Add(commandProperty);
            MyBaseDoc.SetShowOtherMenu = otherMenus;
            // Switches off the popup's four z-order items and its paste-format item.
            MyBaseDoc.SetShowPopPutToBack = false;
            MyBaseDoc.SetShowPopMoveBackwards = false;
            MyBaseDoc.SetShowPopMoveForwards = false;
            MyBaseDoc.SetShowPopMoveToFront = false;
            MyBaseDoc.SetShowPopPasteFormat = false;
            #endregion

            // All the builders below share this one ShapeTypeName, and each builder also creates
            // its own when it is passed null.
            ShapeTypeName shapeCreate = new ShapeTypeName();
            List<ToolBoxGroup> lstGroup = new List<ToolBoxGroup>();

            #region 自定义工具箱

            // iSelect stays 0 unless a group marked Selected produces a toolbar. In that case it
            // takes that group's position among the XML Group elements, and when several groups
            // are marked, the last one wins.
            int iSelect = 0;
            XElement xUnitStyle = AppStatic.DesignerModel.JSGetStyleXml();
            if (xUnitStyle != null)
            {
                // Each Group element becomes at most one toolbox group. Its Name attribute, if
                // present, replaces the builder's default caption, and its Node children choose or
                // filter the shapes.
                var groupElements = xUnitStyle.Elements("Group");
                for (int iGroup = 0; iGroup < groupElements.Count(); iGroup++)
                {
                    ToolBoxGroup oneGroup = null;
                    bool bSelect = false;
                    string GroupName = "";
                    if (groupElements.ElementAt(iGroup).Attribute("Name") != null)
                    {
                        GroupName = groupElements.ElementAt(iGroup).Attribute("Name").Value;
                    }

                    var nodeElements = groupElements.ElementAt(iGroup).Elements("Node");
                    // The Type attribute is read directly, so each Group element is expected to
                    // have one. Activity, Template and SystemNode pick their builders, and any
                    // other value goes to the custom builder.
                    switch (groupElements.ElementAt(iGroup).Attribute("Type").Value)
                    {
                        case "Activity":
                            oneGroup = CreateActivityToolBar(GroupName, shapeCreate, nodeElements);
                            break;
                        case "Template":
                            oneGroup = CreateTemplateToolBar(GroupName, shapeCreate, nodeElements);
                            break;
                        case "SystemNode":
                            oneGroup = CreateSystemToolBar(GroupName, shapeCreate, nodeElements);
                            break;
                        default:
                            oneGroup = CreateCustomToolBar(GroupName, shapeCreate, nodeElements);
                            break;
                    }
                    // Selected is compared after ToUpper, so "true", "True" and "TRUE" all match.
                    if (groupElements.ElementAt(iGroup).Attribute("Selected") != null
                        && groupElements.ElementAt(iGroup).Attribute("Selected").Value.ToUpper() == "TRUE")
                    {
                        bSelect = true;
                    }
                    // Builders return null when they produce no items, so such groups are skipped
                    // and can never become the selection.
                    if (oneGroup != null)
                    {
                        lstGroup.Add(oneGroup);
                        if (bSelect)
                        {
                            iSelect = iGroup;
                        }
                    }
                }
            }

            // Falls back to the three standard groups, with no filters, when the style XML is
            // missing or yielded no groups. Any of them that comes back null is left out, so the
            // toolbox can still end up empty.
            if (lstGroup.Count == 0)
            {
                ToolBoxGroup eventToolBar = CreateActivityToolBar(null, shapeCreate, null);
                if (eventToolBar != null)
                {
                    lstGroup.Add(eventToolBar);
                }
                eventToolBar = CreateTemplateToolBar(null, shapeCreate, null);
                if (eventToolBar != null)
                {
                    lstGroup.Add(eventToolBar);
                }
                eventToolBar = CreateSystemToolBar(null, shapeCreate, null);
                if (eventToolBar != null)
                {
                    lstGroup.Add(eventToolBar);
                }
            }

            MyToolBar.ToolGroups = lstGroup;
            MyToolBar.FirstSelectCategory = iSelect;
            #endregion

            // In read-only mode the popup menu is turned off, the toolbox is docked as a document,
            // and the creation, save, undo/redo, direction, text, format and auto-save controls
            // are collapsed. Page setup is explicitly kept visible.
            if (AppStatic.ReadOnly)
            {
                MyBaseDoc.SetShowPop = false;
                this.ToolBoxHeader.SetDockState(VALRELIO.Workflow.Designer.SandDock.DockState.Document);
                MenuNew.Visibility = Visibility.Collapsed;
                BtnSaveToDB.Visibility = Visibility.Collapsed;
                BtnSaveTemplate.Visibility = Visibility.Collapsed;
                BtnSaveAsTemplate.Visibility = Visibility.Collapsed;
                SplitNew.Visibility = Visibility.Collapsed;

                SplitUndo.Visibility = Visibility.Collapsed;
                BtnUndo.Visibility = Visibility.Collapsed;
                BtnRedo.Visibility = Visibility.Collapsed;
                SplitDirection.Visibility = Visibility.Collapsed;
                MenuDirection.Visibility = Visibility.Collapsed;
                MenuText.Visibility = Visibility.Collapsed;
                FormatSet.Visibility = Visibility.Collapsed;

                SplitAutoSave.Visibility = Visibility.Collapsed;
                LableAutoSave.Visibility = Visibility.Collapsed;
                ComboAutoSave.Visibility = Visibility.Collapsed;

                SplitPageSet.Visibility = Visibility.Visible;
                PageSet.Visibility = Visibility.Visible;
            }
            // FileType "1" hides the save-to-database button. The top left and right toolbars are
            // hidden as well unless TemplateKind is "Process".
            if (AppStatic.FileType == "1")
            {
                BtnSaveToDB.Visibility = Visibility.Collapsed;
                BtnSaveToDB.Text = "保存为流程";
                if (AppStatic.TemplateKind != "Process")
                {
                    TopLeftToolBar.Visibility = Visibility.Collapsed;
                    TopRightToolBar.Visibility = Visibility.Collapsed;
                }
            }
        }

        #endregion

        #region ToolGroup创建
        /// <summary>
        /// Builds the activity group from AppStatic.BizComponent.Activitys and returns null when
        /// there are no activities or none yields a toolbox item. Without Node elements every
        /// activity is offered. With them, only activities whose type matches some Node Type are
        /// kept, and that Node's Name, if any, replaces the alias as the label. Example: an
        /// activity with an empty ActivityType is treated as UserTask, so a Node with Type UserTask
        /// and Name Review keeps it and labels it Review; if no UserTask Node exists, it is
        /// skipped.
        /// </summary>
        private ToolBoxGroup CreateActivityToolBar(string GroupName, ShapeTypeName shapeCreate, IEnumerable<XElement> nodeElements)
        {
            if (shapeCreate == null)
            {
                shapeCreate = new ShapeTypeName();
            }
            if (AppStatic.BizComponent != null && AppStatic.BizComponent.Activitys != null && AppStatic.BizComponent.Activitys.Count > 0)
            {
                ToolBoxGroup activityToolBar = new ToolBoxGroup();
                activityToolBar.GroupCaption = string.IsNullOrEmpty(GroupName) ? "活动" : GroupName;
                activityToolBar.Items = new List<object>();
                for (int i = 0; i < AppStatic.BizComponent.Activitys.Count; i++)
                {
                    MetadataObject.BizComponent.Activity actTemp = AppStatic.BizComponent.Activitys[i];
                    string actTypeValue = string.IsNullOrEmpty(actTemp.ActivityType) ? "UserTask" : actTemp.ActivityType;
                    string actOtherName = "";
                    if (nodeElements != null && nodeElements.Count() > 0)
                    {
                        bool bExist = false;
                        for (int iNode = 0; iNode < nodeElements.Count(); iNode++)
                        {
                            if (nodeElements.ElementAt(iNode).Attribute("Type").Value == actTypeValue)
                            {
                                bExist = true;
                                if (nodeElements.ElementAt(iNode).Attribute("Name") != null)
                                {
                                    actOtherName = nodeElements.ElementAt(iNode).Attribute("Name").Value;
                                }
                                break;
                            }
                        }
                        if (!bExist)
                        {
                            continue;
                        }
                    }
                    // The third argument to CreateShape is 2 here, 1 for templates and 0 for
                    // system and custom shapes. The activity Name and UnitXml are passed along
                    // with it.
                    PrototypeToolboxItem ptb = shapeCreate.CreateShape(actTypeValue, string.IsNullOrEmpty(actOtherName) ? actTemp.Alias : actOtherName, 2, actTemp.Name, actTemp.UnitXml);
                    if (ptb != null)
                    {
                        activityToolBar.Items.Add(ptb);
                    }
                }
                // An empty group is reported as null so that the caller drops it.
                if (activityToolBar.Items.Count == 0)
                {
                    return null;
                }
                return activityToolBar;

            }
            return null;
        }

        /// <summary>
        /// Uses the same filtering as the activity builder, but over AppStatic.ListTemplateData and
        /// matching on each template's ActivityType. The default label is the template Name, and
        /// the template ID and Content are handed to CreateShape.
        /// </summary>
        private ToolBoxGroup CreateTemplateToolBar(string GroupName, ShapeTypeName shapeCreate, IEnumerable<XElement> nodeElements)
        {
            if (shapeCreate == null)
            {
                shapeCreate = new ShapeTypeName();
            }
            if (AppStatic.ListTemplateData != null && AppStatic.ListTemplateData.Count > 0)
            {
                ToolBoxGroup templateToolBar = new ToolBoxGroup();
                templateToolBar.GroupCaption = string.IsNullOrEmpty(GroupName) ? "模板" : GroupName;
                templateToolBar.Items = new List<object>();
                for (int i = 0; i < AppStatic.ListTemplateData.Count; i++)
                {
                    string actOtherName = "";
                    if (nodeElements != null && nodeElements.Count() > 0)
                    {
                        bool bExist = false;
                        for (int iNode = 0; iNode < nodeElements.Count(); iNode++)
                        {
                            if (nodeElements.ElementAt(iNode).Attribute("Type").Value == AppStatic.ListTemplateData[i].ActivityType)
                            {
                                bExist = true;
                                if (nodeElements.ElementAt(iNode).Attribute("Name") != null)
                                {
                                    actOtherName = nodeElements.ElementAt(iNode).Attribute("Name").Value;
                                }
                                break;
                            }
                        }
                        if (!bExist)
                        {
                            continue;
                        }
                    }
                    PrototypeToolboxItem ptb = shapeCreate.CreateShape(AppStatic.ListTemplateData[i].ActivityType, string.IsNullOrEmpty(actOtherName) ? AppStatic.ListTemplateData[i].Name : actOtherName, 1, AppStatic.ListTemplateData[i].ID, AppStatic.ListTemplateData[i].Content);
                    if (ptb != null)
                    {
                        templateToolBar.Items.Add(ptb);
                    }
                }
                if (templateToolBar.Items.Count == 0)
                {
                    return null;
                }
                return templateToolBar;

            }
            return null;
        }

        /// <summary>
        /// Builds the system group. If Node elements are given, their Type and Name values are used
        /// in document order. Otherwise a fixed type list chosen by AppStatic.ProcessType is used
        /// with empty labels, and a ProcessType matching none of the three cases leaves the list
        /// empty, so null is returned.
        /// </summary>
        private ToolBoxGroup CreateSystemToolBar(string GroupName, ShapeTypeName shapeCreate, IEnumerable<XElement> nodeElements)
        {
            if (shapeCreate == null)
            {
                shapeCreate = new ShapeTypeName();
            }
            ToolBoxGroup systemToolBar = new ToolBoxGroup();
            systemToolBar.GroupCaption = string.IsNullOrEmpty(GroupName) ? "环节" : GroupName;
            systemToolBar.Items = new List<object>();
            List<string> lstShapeType = new List<string>();
            List<string> lstShapeName = new List<string>();
            if (nodeElements != null && nodeElements.Count() > 0)
            {
                for (int iNode = 0; iNode < nodeElements.Count(); iNode++)
                {
                    lstShapeType.Add(nodeElements.ElementAt(iNode).Attribute("Type").Value);
                    lstShapeName.Add(nodeElements.ElementAt(iNode).Attribute("Name") == null ? "" : nodeElements.ElementAt(iNode).Attribute("Name").Value);
                }
            }
            else
            {
                // Approve gets the full set of events, tasks, gateways, containers and
                // annotations. Free and Service get smaller subsets of it.
                if (AppStatic.ProcessType == AppStatic.ProcessTypeEnum.Approve)
                {
                    lstShapeType.Add("StartEvent");
                    lstShapeType.Add("EndEvent");
                    lstShapeType.Add("UserTask");
                    lstShapeType.Add("ApprovalTask");
                    lstShapeType.Add("VoteTask");
                    lstShapeType.Add("FreeTask");
                    lstShapeType.Add("ConditionActivity");
                    lstShapeType.Add("ConditionGateway");
                    lstShapeType.Add("ParallelGateway");
                    lstShapeType.Add("ComplexGateway");
                    lstShapeType.Add("Tips");
                    lstShapeType.Add("ServiceTask");
                    lstShapeType.Add("ScriptTask");
                    lstShapeType.Add("ExclusiveGateway");
                    lstShapeType.Add("CallActivity");
                    lstShapeType.Add("ThrowEvent");
                    lstShapeType.Add("CatchEvent");
                    lstShapeType.Add("SubProcess");
                    lstShapeType.Add("Pool");
                    lstShapeType.Add("Group");
                    lstShapeType.Add("Label");
                    lstShapeType.Add("Note");
                }
                else if (AppStatic.ProcessType == AppStatic.ProcessTypeEnum.Free)
                {
                    lstShapeType.Add("StartEvent");
                    lstShapeType.Add("EndEvent");
                    lstShapeType.Add("FreeTask");
                    lstShapeType.Add("Tips");
                    lstShapeType.Add("ServiceTask");
                    lstShapeType.Add("ParallelGateway");
                    lstShapeType.Add("ConditionActivity");
                    lstShapeType.Add("ConditionGateway");
                    lstShapeType.Add("ThrowEvent");
                    lstShapeType.Add("CatchEvent");
                    lstShapeType.Add("Note");
                }
                else if (AppStatic.ProcessType == AppStatic.ProcessTypeEnum.Service)
                {
                    lstShapeType.Add("StartEvent");
                    lstShapeType.Add("EndEvent");
                    lstShapeType.Add("ServiceTask");
                    lstShapeType.Add("Tips");
                    lstShapeType.Add("ParallelGateway");
                    lstShapeType.Add("ConditionActivity");
                    lstShapeType.Add("ConditionGateway");
                    lstShapeType.Add("ThrowEvent");
                    lstShapeType.Add("CatchEvent");
                    lstShapeType.Add("Note");
                }
            }

            for (int i = 0; i < lstShapeType.Count; i++)
            {
                // lstShapeName stays empty when the default list was used, so the index check
                // passes "" for every shape. When Nodes were read, both lists have the same
                // length.
                PrototypeToolboxItem ptb = shapeCreate.CreateShape(lstShapeType[i], i < lstShapeName.Count ? lstShapeName[i] : "", 0, null, null);
                if (ptb != null)
                {
                    systemToolBar.Items.Add(ptb);
                }
            }
            if (systemToolBar.Items.Count == 0)
            {
                return null;
            }
            return systemToolBar;
        }

        /// <summary>
        /// Custom groups need Node elements; with none, null is returned before anything is
        /// created. Each Node's Type and Name (empty when absent) go straight to CreateShape, and
        /// shapes it cannot create are dropped.
        /// </summary>
        private ToolBoxGroup CreateCustomToolBar(string GroupName, ShapeTypeName shapeCreate, IEnumerable<XElement> nodeElements)
        {
            if (nodeElements == null || nodeElements.Count() == 0)
            {
                return null;
            }
            if (shapeCreate == null)
            {
                shapeCreate = new ShapeTypeName();
            }
            ToolBoxGroup customToolBar = new ToolBoxGroup();
            customToolBar.GroupCaption = string.IsNullOrEmpty(GroupName) ? "自定义分组" : GroupName;
            customToolBar.Items = new List<object>();
            List<string> lstShapeType = new List<string>();
            List<string> lstShapeName = new List<string>();
            for (int iNode = 0; iNode < nodeElements.Count(); iNode++)
            {
                lstShapeType.Add(nodeElements.ElementAt(iNode).Attribute("Type").Value);
                lstShapeName.Add(nodeElements.ElementAt(iNode).Attribute("Name") == null ? "" : nodeElements.ElementAt(iNode).Attribute("Name").Value);
            }

            for (int i = 0; i < lstShapeType.Count; i++)
            {
                // Both lists were filled in the same loop, so they have equal length and
                // lstShapeName[i] is always in range.
                PrototypeToolboxItem ptb = shapeCreate.CreateShape(lstShapeType[i], lstShapeName[i], 0, null, null);
                if (ptb != null)
                {
                    customToolBar.Items.Add(ptb);
                }
            }
            if (customToolBar.Items.Count == 0)
            {
                return null;
            }
            return customToolBar;
        }
        #endregion
        /// <summary>
        /// 装载后，可见后装结构文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception raised while wiring the callbacks or starting a load is caught and
            // discarded, so the Loaded event never passes it on.
            try
            {
                if (BNeedLoadDocument)
                {
                    // The chart callbacks and AfterDocumentModelNew are assigned before any
                    // document is created or requested below, so they are already in place when
                    // that document is built.
                    VALRELIO.Workflow.Chart.AppStatic.SetDefaultNode = AppStatic.DesignerModel.SetDefaultNode;
                    VALRELIO.Workflow.Chart.AppStatic.DrawInitNodeAction = AppStatic.DesignerModel.SetProcessErrorNode;
                    AppStatic.SetChartAppStatic();
                    AppStatic.SetPropertyWriteToFile();
                    AppStatic.DesignerModel.AfterDocumentModelNew = AppStatic.DesignerModel.SetDocumentArg;

                    // A server load starts when loading by a non-empty process code, or when a new
                    // process code or version must be obtained. The progress indicator is shown
                    // first, and GetProcessXmlById_After receives the result later.
                    if ((AppStatic.LoadXmlByProcessCode && !string.IsNullOrEmpty(AppStatic.ProcessCode)) || AppStatic.NeedGetNewProcessCode || AppStatic.NeedGetNewProcessVersion)
                    {
                        AppStatic.DesignerModel.UI.ShowProgress("正在载入...");
                        AppStaticWebRequest appWeb = new AppStaticWebRequest();
                        appWeb.GetProcessXmlById(AppStatic.DesignerModel.GetProcessXmlById_After);
                    }
                    else if (AppStatic.FileType == "1")
                    {
                        // For FileType "1", only a Process template with a positive TemplateID is
                        // fetched from the server. Otherwise a new process is created, the same as
                        // in the final branch.
                        if (AppStatic.TemplateID > 0 && AppStatic.TemplateKind == "Process")
                        {
                            AppStatic.DesignerModel.UI.ShowProgress("正在载入...");
                            AppStaticWebRequest appWeb = new AppStaticWebRequest();
                            appWeb.GetTemplateById(AppStatic.DesignerModel.GetTemplateDataById_After);
                        }
                        else
                        {
                            AppStatic.DesignerModel.NewProcess(!AppStatic.IsNeedLoadDocument);
                        }
                    }
                    else
                    {
                        AppStatic.DesignerModel.NewProcess(!AppStatic.IsNeedLoadDocument);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Index of the hovered entry in the redo and undo galleries, where -1 means no entry is
        /// highlighted. MouseMove sets these and MouseLeave resets them.
        /// </summary>
        private int iRedoIndex = -1;
        private int iUndoIndex = -1;
        #region 更新AppStatic的设计命令
        /// <summary>
        /// Makes each stored DelegateCommand re-evaluate its enabled check, which for the two menu
        /// commands asks the view model.
        /// </summary>
        public void UpdateDesignCommands()
        {
            for (int i = 0; i < Commands.Count; i++)
            {
                Commands[i].Update();
            }
        }
        #endregion
        #region 后台数据
        /// <summary>
        /// Binding 发过来的Value为null时，返回false
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NullToBoolConvert(object sender, CodeConverterEventArgs e)
        {
            // The result is true for any non-null value and false only for null.
            e.Result = (e.Value != null);
        }
        /// <summary>
        /// Last element under the mouse in each gallery. It lets repeated move events over the same
        /// element be ignored, and it is cleared on mouse leave.
        /// </summary>
        private object redoSender = null;
        private object undoSender = null;

        /// <summary>
        /// Opening the fill editor begins a change-tracker transaction and closing it commits. All
        /// colour changes made while the editor is open therefore form one tracked change, which
        /// relies on the two events arriving in pairs.
        /// </summary>
        private void fillEditorOpened(object sender, EventArgs e)
        {
            this.DesignerSource.Model.DocumentModel.ChangeTracker.BeginTransaction("设置颜色");
        }
        private void fillEditorClosed(object sender, EventArgs e)
        {
            this.DesignerSource.Model.DocumentModel.ChangeTracker.CommitTransaction();
        }
        #endregion
        #region RibbonGallery
        private DesignerViewModelSource designerSource;
        /// <summary>
        /// Reads the "ModelSource" resource on first use and caches it. It is the same instance
        /// whose Model the constructor sets.
        /// </summary>
        private DesignerViewModelSource DesignerSource
        {
            get
            {
                if (designerSource == null)
                {
                    this.designerSource = this.Resources["ModelSource"] as DesignerViewModelSource;
                }
                return designerSource;
            }
        }
        private void UndoRibbonGallery_PrepareItem(object sender, PrepareGalleryItemEventArgs e)
        {
            // Each undo gallery button runs the current document model's UndoMoreStep command,
            // with the entry's data item as the parameter.
            BindingHelper.SetBinding(e.Button, Divelements.SandRibbon.RibbonControl.CommandProperty, "Model.DocumentModel.Commands[UndoMoreStep]", null, this.DesignerSource);
            BindingHelper.SetBinding(e.Button, Divelements.SandRibbon.RibbonControl.CommandParameterProperty, "", null, e.DataItem);
        }

        /// <summary>
        /// Shared by both galleries. On leave, the gallery's stored index is reset to -1 and
        /// entries 0 through the old index are unchecked; if nothing was highlighted, it returns at
        /// once. Example: with iUndoIndex 3, entries 0 to 3 are unchecked and the loop returns at
        /// index 4.
        /// </summary>
        private void RedoRibbonGalleryMouseLeave(object sender, MouseEventArgs e)
        {
            FixedGallery fixGallery = sender as FixedGallery;
            int iIndex = -1;
            if (fixGallery == this.RedoFixedGallery)
            {
                this.redoSender = null;
                if (iRedoIndex == -1)
                {
                    return;
                }
                iIndex = iRedoIndex;
                iRedoIndex = -1;
            }
            else if (fixGallery == this.UndoFixedGallery)
            {
                this.undoSender = null;
                if (iUndoIndex == -1)
                {
                    return;
                }
                iIndex = iUndoIndex;
                iUndoIndex = -1;
            }
            else
            {
                // Only the two fixed galleries are expected, and any other sender throws.
                throw new NotImplementedException();
            }
            var containGenerator = fixGallery.ItemContainerGenerator;
            for (int i = 0; i < fixGallery.Items.Count; i++)
            {
                if (i > iIndex)
                {
                    return;
                }
                (containGenerator.ContainerFromIndex(i) as GalleryButton).IsChecked = false;
            }
        }

        /// <summary>
        /// Checks the hovered entry and every entry before it. Moves over the element seen last are
        /// ignored. The index comes from the NameValue DataContext of a hovered TextBlock or
        /// Border; any other element gives -1, which clears the highlight.
        /// </summary>
        private void RedoRibbonGalleryMouseMove(object sender, MouseEventArgs e)
        {
            FixedGallery fixGallery = sender as FixedGallery;
            if (fixGallery == this.RedoFixedGallery)
            {
                if (this.redoSender == e.OriginalSource)
                {
                    return;
                }
                this.redoSender = e.OriginalSource;
            }
            else if (fixGallery == this.UndoFixedGallery)
            {
                if (this.undoSender == e.OriginalSource)
                {
                    return;
                }
                this.undoSender = e.OriginalSource;
            }
            else
            {
                throw new NotImplementedException();
            }
            int iIndex = -1;
            if (e.OriginalSource is TextBlock)
            {
                object o = (e.OriginalSource as TextBlock).DataContext;
                if (o != null && o is NameValue)
                {
                    iIndex = int.Parse("" + (o as NameValue).Index);
                }
            }
            else if (e.OriginalSource is Border)
            {
                object oB = (e.OriginalSource as Border).DataContext;
                if (oB != null && oB is NameValue)
                {
                    iIndex = int.Parse("" + (oB as NameValue).Index);
                }
            }
            int iLastIndex = -1;
            if (fixGallery == this.RedoFixedGallery)
            {
                if (iRedoIndex == iIndex)
                {
                    return;
                }
                iLastIndex = iRedoIndex;
                iRedoIndex = iIndex;
            }
            else if (fixGallery == this.UndoFixedGallery)
            {
                if (iUndoIndex == iIndex)
                {
                    return;
                }
                iLastIndex = iUndoIndex;
                iUndoIndex = iIndex;
            }
            else
            {
                throw new NotImplementedException();
            }
            // Only indexes up to the larger of the old and new index need touching. Example:
            // moving from 2 to 4 checks 0 to 4 and returns at 5, while moving from 4 to 1 checks 0
            // and 1, unchecks 2 to 4, and returns at 5.
            var containGenerator = fixGallery.ItemContainerGenerator;
            for (int i = 0; i < fixGallery.Items.Count; i++)
            {
                if (i > iLastIndex && i > iIndex)
                {
                    return;
                }
                (containGenerator.ContainerFromIndex(i) as GalleryButton).IsChecked = (i <= iIndex);
            }
        }
        /// <summary>
        /// Same binding as the undo gallery, but with the RedoMoreStep command.
        /// </summary>
        private void RedoRibbonGallery_PrepareItem(object sender, PrepareGalleryItemEventArgs e)
        {
            BindingHelper.SetBinding(e.Button, Divelements.SandRibbon.RibbonControl.CommandProperty, "Model.DocumentModel.Commands[RedoMoreStep]", null, this.DesignerSource);
            BindingHelper.SetBinding(e.Button, Divelements.SandRibbon.RibbonControl.CommandParameterProperty, "", null, e.DataItem);
        }

        /// <summary>
        /// Besides the SetPageGridSize command, IsChecked is bound to the page's current PaperSize,
        /// so the button whose item equals that size shows as checked.
        /// </summary>
        private void PaperSizeRibbonGallery_PrepareItem(object sender, PrepareGalleryItemEventArgs e)
        {
            BindingHelper.SetBinding(e.Button, Divelements.SandRibbon.RibbonControl.CommandProperty, "Model.DocumentModel.Commands[SetPageGridSize]", null, this.DesignerSource);
            BindingHelper.SetBinding(e.Button, Divelements.SandRibbon.RibbonControl.CommandParameterProperty, "", null, e.DataItem);
            BindingHelper.SetBinding<bool, PaperSize>(e.Button, Divelements.SandRibbon.Button.IsCheckedProperty, "Model.DocumentModel.Page.PaperSize", paperSize => paperSize.Equals(e.DataItem), this.DesignerSource);
        }

        /// <summary>
        /// Enter pushes the text box's current Text to its binding source straight away instead of
        /// waiting for the binding's usual update.
        /// </summary>
        private void ribbonText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                System.Windows.Controls.TextBox tbText = sender as System.Windows.Controls.TextBox;
                if (tbText != null)
                {
                    tbText.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
                }
            }
        }
        /// <summary>
        /// Clicking a style entry runs ApplyQuickStyle with that entry as the parameter.
        /// </summary>
        private void StylesRibbonGallery_PrepareItem(object sender, PrepareGalleryItemEventArgs e)
        {
            BindingHelper.SetBinding(e.Button, Divelements.SandRibbon.RibbonControl.CommandProperty, "Model.DocumentModel.Commands[ApplyQuickStyle]", null, this.DesignerSource);
            BindingHelper.SetBinding(e.Button, Divelements.SandRibbon.RibbonControl.CommandParameterProperty, "", null, e.DataItem);
        }
        /// <summary>
        /// Runs SetPageUnit with the entry, and checks the button whose entry equals the page's
        /// DrawingMeasureUnit.
        /// </summary>
        private void UnitRibbonGallery_PrepareItem(object sender, PrepareGalleryItemEventArgs e)
        {
            BindingHelper.SetBinding(e.Button, Divelements.SandRibbon.RibbonControl.CommandProperty, "Model.DocumentModel.Commands[SetPageUnit]", null, this.DesignerSource);
            BindingHelper.SetBinding(e.Button, Divelements.SandRibbon.RibbonControl.CommandParameterProperty, "", null, e.DataItem);
            BindingHelper.SetBinding<bool, MeasureUnit>(e.Button, Divelements.SandRibbon.Button.IsCheckedProperty, "Model.DocumentModel.Page.DrawingMeasureUnit", unit => unit.Equals(e.DataItem), this.DesignerSource);
        }


        #endregion RibbonGallery
        #region AppStatic的操作命
        /// <summary>
        /// Execute handler of the property menu command; it forwards the call to the view model.
        /// </summary>
        public void ObjectPropertyAll()
        {
            this.DesignerSource.Model.ObjectPropertyAll();
        }
        /// <summary>
        /// CanExecute handler of the property command. Any exception from the model counts as
        /// disabled, so the menu item is shown as unavailable rather than failing.
        /// </summary>
        public bool ObjectPropertyAllIsEnabled()
        {
            try
            {
                return this.DesignerSource.Model.ObjectPropertyAllIsEnabled();
            }
            catch
            { }
            return false;
        }
        /// <summary>
        /// Execute handler of the guide menu command; it forwards the call to the view model.
        /// </summary>
        public void ObjectPropertyGuide()
        {
            this.DesignerSource.Model.ObjectPropertyGuide();
        }
        /// <summary>
        /// Works like ObjectPropertyAllIsEnabled, but for the guide command: an exception from the
        /// model yields false.
        /// </summary>
        public bool ObjectPropertyGuideIsEnabled()
        {
            try
            {
                return this.DesignerSource.Model.ObjectPropertyGuideIsEnabled();
            }
            catch
            { }
            return false;
        }
        #endregion

    }
}
