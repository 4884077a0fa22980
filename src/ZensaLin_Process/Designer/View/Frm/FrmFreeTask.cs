/*
 * Property window for a FreeTask node that edits a copy instead of the node itself. On load it
 * takes the node from NodeContext, clones it into tempUnit, hands parts of the copy to each tab
 * page, and builds a navigation tree whose items carry those pages in their Tag. OK first asks the
 * tab tree to save the current page, then clears several collections on the real node and calls
 * NodeHandler.SaveAfter with the copy and the node. Validation results from NodeContext go to the
 * tabs and are mapped by object path onto tree items.
 */
namespace VALRELIO.Workflow.Designer
{
    using VALRELIO.Workflow.Biz.Processes.JsonDataType.AssemblyObject;
    using VALRELIO.Workflow.Biz.Processes.JsonDataType.ExpressionObject;
    using VALRELIO.Workflow.Common.Validators;
    using VALRELIO.Workflow.Process.Common;
    using VALRELIO.Workflow.Process.Tasks;
    using VALRELIO.Workflow.Process.Validators;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public partial class FrmFreeTask : MyFrmChildWindow
    {
        /// <summary>
        /// The node being edited, taken from NodeContext; setting it also sets the window title
        /// from its name.
        /// </summary>
        private FreeTask _unit;
        /// <summary>
        /// Working copy filled by CloneTools in the Loaded handler; the tab pages receive its
        /// collections, so edits land here until OK is pressed.
        /// </summary>
        private FreeTask tempUnit = new FreeTask();
        /// <summary>
        /// Separate TabEventRuleTip and TabEvents instances keep forward, back and timeout settings
        /// apart even though they share one listener list.
        /// </summary>
        private TabFreeTask tabFreeTaskBase = new TabFreeTask();
        private TabSkip tabSkip = new TabSkip();
        private TabUIandUITemplate tabUIandUITemplate = new TabUIandUITemplate();
        private TabRuleExecution tabRuleExecution = new TabRuleExecution();
        private TabEventRuleTip tabTransEventTips = new TabEventRuleTip();
        private TabEvents tabTransEvent = new TabEvents();
        private TabRuleForward tabRuleForward = new TabRuleForward();
        private TabEventRuleTip tabForwardEventTips = new TabEventRuleTip();
        private TabEvents tabForwardEvent = new TabEvents();
        private TabRuleBack tabRuleBack = new TabRuleBack();
        private TabEventRuleTip tabBackEventTips = new TabEventRuleTip();
        private TabEvents tabBackEvent = new TabEvents();
        private TabEventRuleTip tabTimeOutEventTips = new TabEventRuleTip();
        private TabEvents tabTimeOutEvent = new TabEvents();
        private TabProperty tabProperty = new TabProperty();
        private TreeViewItem tvItemUserTaskBase = new TreeViewItem();
        private TreeViewItem tvItemSkip = new TreeViewItem();
        private TreeViewItem tvItemUIandUITemplate = new TreeViewItem();
        private TreeViewItem tvItemRuleExecution = new TreeViewItem();
        private TreeViewItem tvItemRuleTrans = new TreeViewItem();
        private TreeViewItem tvItemTransEventTip = new TreeViewItem();
        private TreeViewItem tvItemTransEvent = new TreeViewItem();
        private TreeViewItem tvItemRuleForward = new TreeViewItem();
        private TreeViewItem tvItemForwardEventTip = new TreeViewItem();
        private TreeViewItem tvItemForwardEvent = new TreeViewItem();
        private TreeViewItem tvItemRuleBack = new TreeViewItem();
        private TreeViewItem tvItemBackEventTip = new TreeViewItem();
        private TreeViewItem tvItemBackEvent = new TreeViewItem();
        private TreeViewItem tvItemTimeOut = new TreeViewItem();
        private TreeViewItem tvItemTimeOutEventTip = new TreeViewItem();
        private TreeViewItem tvItemTimeOutEvent = new TreeViewItem();
        private TreeViewItem tvItemProperty = new TreeViewItem();
        private TreeViewItem TvItemGridProperty = new TreeViewItem();
        private TreeViewItem TvItemSubscriber = new TreeViewItem();

        public FreeTask Unit
        {
            get { return this._unit; }
            set
            {
                this._unit = value;
                base.Title = string.Format("{0}", this._unit.Name + "  属性");
            }
        }

        public FrmFreeTask(ViewDilalogParam param)
            : base(param)
        {
            this.InitializeComponent();
            // Registers this window as the current unit window before it loads.
            CurrentWinInfo.CurrentUnitWindow = this;
            base.Loaded += new RoutedEventHandler(this.DlgPropertyFreeTask_Loaded);
        }

        /// <summary>
        /// Wires six top-level items: the general item with the form and skip items beneath it,
        /// execution, forward and back with a reminder and an event item each, timeout with the
        /// same two children, and variables. Each item's Tag holds its tab page, and controlTabTree
        /// receives contentControl before it gets the item list.
        /// </summary>
        private void AddControlTvItem()
        {
            // Passes the node's validation results together with the path-to-item map from
            // GetDicValidaUI, so tempUnit must already be cloned.
            ValidationTool.ValidaTvItem(base.NodeContext.ErrorsResults, this.GetDicValidaUI());
            List<TreeViewItem> tvItemLst = new List<TreeViewItem>();
            this.tvItemUserTaskBase.Header = "常规";
            this.tvItemUserTaskBase.Tag = this.tabFreeTaskBase;
            this.tvItemUIandUITemplate.Header = "表单";
            this.tvItemUIandUITemplate.Tag = this.tabUIandUITemplate;
            this.tvItemUserTaskBase.Items.Add(this.tvItemUIandUITemplate);
            this.tvItemSkip.Header = "忽略";
            this.tvItemSkip.Tag = this.tabSkip;
            this.tvItemUserTaskBase.Items.Add(this.tvItemSkip);
            tvItemLst.Add(this.tvItemUserTaskBase);
            this.tvItemRuleExecution.Header = "执行";
            this.tvItemRuleExecution.Tag = this.tabRuleExecution;
            tvItemLst.Add(this.tvItemRuleExecution);
            this.tvItemRuleForward.Header = "流转";
            this.tvItemRuleForward.Tag = this.tabRuleForward;
            this.tvItemForwardEventTip.Header = "提醒";
            this.tvItemForwardEventTip.Tag = this.tabForwardEventTips;
            this.tvItemForwardEvent.Header = "事件";
            this.tvItemForwardEvent.Tag = this.tabForwardEvent;
            this.tvItemRuleForward.Items.Add(this.tvItemForwardEventTip);
            this.tvItemRuleForward.Items.Add(this.tvItemForwardEvent);
            tvItemLst.Add(this.tvItemRuleForward);
            this.tvItemRuleBack.Header = "回退";
            this.tvItemRuleBack.Tag = this.tabRuleBack;
            this.tvItemBackEventTip.Header = "提醒";
            this.tvItemBackEventTip.Tag = this.tabBackEventTips;
            this.tvItemBackEvent.Header = "事件";
            this.tvItemBackEvent.Tag = this.tabBackEvent;
            this.tvItemRuleBack.Items.Add(this.tvItemBackEventTip);
            this.tvItemRuleBack.Items.Add(this.tvItemBackEvent);
            tvItemLst.Add(this.tvItemRuleBack);
            this.tvItemTimeOut.Header = "超时";
            // The timeout parent reuses the timeout reminder page as its own Tag, so both items
            // point at the same page instance.
            this.tvItemTimeOut.Tag = this.tabTimeOutEventTips;
            this.tvItemTimeOutEventTip.Header = "提醒";
            this.tvItemTimeOutEventTip.Tag = this.tabTimeOutEventTips;
            this.tvItemTimeOutEvent.Header = "事件";
            this.tvItemTimeOutEvent.Tag = this.tabTimeOutEvent;
            this.tvItemTimeOut.Items.Add(this.tvItemTimeOutEventTip);
            this.tvItemTimeOut.Items.Add(this.tvItemTimeOutEvent);
            tvItemLst.Add(this.tvItemTimeOut);
            this.TvItemGridProperty.Header = "变量";
            this.TvItemGridProperty.Tag = this.tabProperty;
            tvItemLst.Add(this.TvItemGridProperty);
            this.controlTabTree.ContentControl = this.contentControl;
            this.controlTabTree.ListTvItem = tvItemLst;
        }

        /// <summary>
        /// Closes with DialogResult false; the real node's collections are not cleared or saved.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            base.DialogResult = false;
        }

        /// <summary>
        /// Order matters: the clone must exist before InitPage binds tabs to tempUnit, and
        /// AddControlTvItem reads tempUnit paths for validation; if no FreeTask is found, nothing
        /// is set up.
        /// </summary>
        private void DlgPropertyFreeTask_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.IsGetNodeFormNodeContext())
                {
                    CloneTools.CloneNode(this.Unit, this.tempUnit, false, true);
                    this.InitPage();
                    this.AddControlTvItem();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Keys are object paths, mostly with the separator and a property name appended, each
        /// pointing at the tree item tied to errors on that path; several keys map to the general
        /// item. Dictionary.Add throws on an equal key, so every path must be distinct.
        /// </summary>
        private Dictionary<string, object> GetDicValidaUI()
        {
            Dictionary<string, object> dicTvItem = new Dictionary<string, object>();
            // For example, this key is the template's ObjectPath, then the separator, then Value.
            string key = this.tempUnit.UI.Template.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dicTvItem.Add(key, this.tvItemUserTaskBase);
            key = this.tempUnit.MultiInstance + ProcessPath.ProcessPathSeparator + "Instances";
            dicTvItem.Add(key, this.tvItemUserTaskBase);
            key = this.tempUnit.MultiInstance.ObjectPath + ProcessPath.ProcessPathSeparator + "ExecuteMode";
            dicTvItem.Add(key, this.tvItemUserTaskBase);
            key = this.tempUnit.ObjectPath + ProcessPath.ProcessPathSeparator + "Name";
            dicTvItem.Add(key, this.tvItemUserTaskBase);
            key = this.tempUnit.UI.ObjectPath;
            dicTvItem.Add(key, this.tvItemUIandUITemplate);
            key = this.tempUnit.UserRules.ObjectPath;
            dicTvItem.Add(key, this.tvItemRuleExecution);
            key = this.tempUnit.Properties.ObjectPath;
            dicTvItem.Add(key, this.TvItemGridProperty);
            key = this.tempUnit.Subscribers.ObjectPath;
            dicTvItem.Add(key, this.TvItemSubscriber);
            return dicTvItem;
        }

        private void InitPage()
        {
            this.tabFreeTaskBase.Unit = this.tempUnit;
            this.tabFreeTaskBase.ErrorsResults = base.NodeContext.ErrorsResults; 

            this.tabSkip.ReceiveTaskUnit = this.tempUnit;

            this.tabUIandUITemplate.ReceiveUI = this.tempUnit.UI;
            this.tabUIandUITemplate.UITemplateType = "UI";
            this.tabUIandUITemplate.ErrorsResults = base.NodeContext.ErrorsResults; 

            this.tabRuleExecution.ReceiveRuleLst = this.tempUnit.UserRules;
            this.tabRuleExecution.ErrorsResults = base.NodeContext.ErrorsResults; 

            // The forward and back rule tabs get the copy's rule lists but also a reference to the
            // original Unit.
            this.tabRuleForward.ReceiveRuleLst = this.tempUnit.AdvanceRules;
            this.tabRuleForward.CurrentUnit = this.Unit;
            this.tabRuleForward.ErrorsResults = base.NodeContext.ErrorsResults; 

            // The forward, back and timeout tip and event tabs all share tempUnit.Listeners and
            // are told apart only by the EventType and EventName strings advance, back and
            // timeout.
            this.tabForwardEventTips.EventType = "advance";
            this.tabForwardEventTips.SrcListenerLst = this.tempUnit.Listeners;

            this.tabForwardEvent.EventName = "advance";
            this.tabForwardEvent.CurrentNode = this.tempUnit;
            this.tabForwardEvent.SrcListenerLst = this.tempUnit.Listeners;

            this.tabRuleBack.ReceiveRuleLst = this.tempUnit.BackRules;
            this.tabRuleBack.Unit = this.Unit;
            this.tabRuleBack.ErrorsResults = base.NodeContext.ErrorsResults; 

            this.tabBackEventTips.EventType = "back";
            this.tabBackEventTips.SrcListenerLst = this.tempUnit.Listeners;

            this.tabBackEvent.EventName = "back";
            this.tabBackEvent.CurrentNode = this.tempUnit;
            this.tabBackEvent.SrcListenerLst = this.tempUnit.Listeners;
            
            this.tabTimeOutEventTips.EventType = "timeout";
            this.tabTimeOutEventTips.SrcListenerLst = this.tempUnit.Listeners;

            this.tabTimeOutEvent.EventName = "timeout";
            this.tabTimeOutEvent.CurrentNode = this.tempUnit;
            this.tabTimeOutEvent.SrcListenerLst = this.tempUnit.Listeners;

            this.tabProperty.ReceivePropertyList = this.tempUnit.Properties;
            // Links the copy's properties to its process after the property tab has received the
            // list.
            EntityAndPropertytransfers.JoinProcessByNodeProperty(this.tempUnit.Properties, this.tempUnit.Process);
            this.tabProperty.ErrorsResults = base.NodeContext.ErrorsResults; 
        }

        /// <summary>
        /// Nothing is written back unless SaveCurrentTab returns true; then the node's names,
        /// attributes, listeners, properties, entities and user rules are emptied before SaveAfter
        /// is called with the copy first and the node second.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.controlTabTree.SaveCurrentTab())
            {
                this.Unit.Names.Clear();
                this.Unit.Attributes.Clear();
                this.Unit.Listeners.Clear();
                this.Unit.Properties.Clear();
                this.Unit.Listeners.Clear();
                this.Unit.Entities.Clear();
                this.Unit.UserRules.Clear();
                NodeHandler.SaveAfter(this.tempUnit, this.Unit, this);
            }
        }

        /// <summary>
        /// Returns false when there is no NodeContext or its Node is not a FreeTask; otherwise Unit
        /// holds the node and true is returned.
        /// </summary>
        private bool IsGetNodeFormNodeContext()
        {
            bool rs = false;
            if (base.NodeContext == null)
            {
                return rs = false;
            }
            this.Unit = base.NodeContext.Node as FreeTask;
            if (this.Unit == null)
            {
                rs = false;
            }
            else
            {
                rs = true;
            }
            return rs;
        }
    }
}
