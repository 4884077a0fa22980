/*
 * Property window for one subprocess node. When loaded, it takes the node from NodeContext, clones
 * it into tempSubProcess, and gives each tab page parts of that copy, so edits made in the tabs
 * land on the copy rather than the node. It then builds the navigation tree, whose items carry the
 * tab pages in Tag, and flags the items that own fields with validation errors. OK saves the
 * current tab, empties several collections on the real node and passes both copy and node to
 * NodeHandler.SaveAfter. Cancel only sets DialogResult to false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Designer.Validators;
using VALRELIO.Workflow.Designer.Views;
using VALRELIO.Workflow.Designer.NodeHandlers;

namespace VALRELIO.Workflow.Designer
{
    public partial class FrmSubProcess: MyFrmChildWindow
    {
        /// <summary>
        /// Working copy filled by CloneTools in the Loaded handler. The tab pages receive their
        /// data from this object, not from Unit.
        /// </summary>
        SubProcess tempSubProcess = new SubProcess();

        #region 初始化页面

        /// <summary>
        /// Tab pages, each linked to a tree item through that item's Tag in AddControlTvItem.
        /// </summary>
        TabSubProcess  tabSubProcessBase =new TabSubProcess ();
        TabInstances tabInstances = new TabInstances();
        TabMainEntity tabMainEntity = new TabMainEntity();
        TabUIandUITemplate tabUIandUITemplate = new TabUIandUITemplate();
        TabRuleCall tabRuleCall = new TabRuleCall();
        TabRuleForward tabRuleForward = new TabRuleForward();
        TabEventRuleTip tabForwardEventTips = new TabEventRuleTip();     
        TabEvents tabForwardEvent = new TabEvents();

        /// <summary>
        /// Tree items whose Headers, Tags and nesting are set in AddControlTvItem.
        /// </summary>
        TreeViewItem tvItemSubProcessBase = new TreeViewItem();
        TreeViewItem tvItemInstances = new TreeViewItem();
        TreeViewItem tvItemMainEntity= new TreeViewItem();
        TreeViewItem tvItemUIandUITemplate = new TreeViewItem();
        TreeViewItem tvItemRuleCall = new TreeViewItem();
        TreeViewItem tvItemRuleForward = new TreeViewItem();
        TreeViewItem tvItemForwardEventTip = new TreeViewItem();
        TreeViewItem tvItemForwardEvent = new TreeViewItem();
        TreeViewItem tvItemSubscriber = new TreeViewItem();
        #endregion

        /// <summary>
        /// 单元实体，必须设置才能生效
        /// </summary>
        public SubProcess Unit
        {
            set
            {
                _unit = value;
                // A null value leaves the window title unchanged. Otherwise the title becomes the
                // node's name followed by a fixed suffix.
                if (_unit != null)
                    this.Title = string.Format("{0}", _unit.Name + "  属性");
            }
            get { return _unit; }
        }

        private SubProcess _unit;

        public FrmSubProcess(ViewDilalogParam param)
            : base(param)
        {
            InitializeComponent();
            // The window registers itself in CurrentWinInfo right away, while the node and tabs
            // are set up only in the Loaded handler.
            CurrentWinInfo.CurrentUnitWindow = this;
            this.Loaded += new RoutedEventHandler(DlgPropertySubProcess_Loaded);
        }

        private void DlgPropertySubProcess_Loaded(object sender, RoutedEventArgs e)
        {
            // When NodeContext is missing or its node is not a SubProcess, the handler returns and
            // no tab or tree item is filled in.
            if (!IsGetNodeFormNodeContext())
            {
                return;
            }

            // The clone must come before InitPage, because the tabs receive collections of
            // tempSubProcess.
            CloneTools.CloneNode(Unit, this.tempSubProcess, false, true);                 
            // The copy's properties are joined to its process before any tab reads them.
            EntityAndPropertytransfers.JoinProcessByNodeProperty(tempSubProcess.Properties, tempSubProcess.Process);

            InitPage();
            AddControlTvItem();
        }     

        /// <summary>
        /// 获取NodeContext对应的Node
        /// </summary>
        /// <returns></returns>
        private bool IsGetNodeFormNodeContext()
        {
            bool result = false;
            if (NodeContext == null) 
            {
                return result = false;
            }
            // Besides returning whether a SubProcess was found, this sets Unit, which also updates
            // the title.
            Unit = NodeContext.Node as SubProcess;
            if (Unit == null)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 得到上级处理器环境中的数据实体
        /// Process，SubProcess
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private ProcessList<VALRELIO.Workflow.Process.Entity> GetParentEntitys(VALRELIO.Workflow.Process.Node node)
        {
            // Walks from the given node up its Container chain, collecting the entities of each
            // Process or SubProcess it meets and stopping after the first Process. Entities are
            // deduplicated by Ref and nearer nodes come first, so an inner entity hides an outer
            // one with the same Ref. For example, a container holding A under a process holding A
            // and B gives [A from the container, B from the process].
            List<string> refLst = new List<string>();
            List<VALRELIO.Workflow.Process.Entity> entityLst = new List<VALRELIO.Workflow.Process.Entity>();
            if (node is VALRELIO.Workflow.Process.Process || node is SubProcess)
            {
                VALRELIO.Workflow.Process.Entity[] arrEntity = new VALRELIO.Workflow.Process.Entity[node.Entities.Count];
                node.Entities.CopyTo(arrEntity);
                for (int i = 0; i < arrEntity.Length; i++)
                {
                    if (!refLst.Contains(arrEntity[i].Ref))
                    {
                        refLst.Add(arrEntity[i].Ref);
                        entityLst.Add(arrEntity[i]);
                    }
                }
            }
            // Nodes of other types add no entities, but the walk still continues through them to
            // their Container.
            if (!(node is VALRELIO.Workflow.Process.Process))
            {
                List<VALRELIO.Workflow.Process.Entity> parentLst = this.GetParentEntitys(node.Container);
                for (int i = 0; i < parentLst.Count; i++)
                {
                    if (!refLst.Contains(parentLst[i].Ref))
                    {
                        refLst.Add(parentLst[i].Ref);
                        entityLst.Add(parentLst[i]);
                    }
                }
            }
            return new ProcessList<VALRELIO.Workflow.Process.Entity>(entityLst, true);
        }

        /// <summary>
        /// 初始化ＵＮＩＴ的属性
        /// </summary>
        private void InitPage()
        {
            tabSubProcessBase.TempSubProcess = this.tempSubProcess;          
            tabSubProcessBase.ErrorsResults = NodeContext.ErrorsResults;

            tabInstances.SrcMultiInstance = this.tempSubProcess.MultiInstance;
            tabMainEntity.Entitylst = this.tempSubProcess.Entities;
            // Gathering starts at the copy's container, so the subprocess's own entities are not
            // in the parent list.
            tabMainEntity.ParentEntitylst = GetParentEntitys(this.tempSubProcess.Container);
            tabUIandUITemplate.ReceiveUI = this.tempSubProcess.Range.UI;
            // A pipe-separated list of template types, passed as is to the form tab.
            tabUIandUITemplate.UITemplateType = "UI|UI_Approval|UI_Vote";
            tabUIandUITemplate.ErrorsResults = NodeContext.ErrorsResults;

            tabRuleCall.ReceiveRuleLst = this.tempSubProcess.Range.CallActivityRules;
            tabRuleCall.ErrorsResults = NodeContext.ErrorsResults;

            tabRuleForward.ReceiveRuleLst = this.tempSubProcess.AdvanceRules;
            tabRuleForward.CurrentUnit = this.Unit;
            tabRuleForward.ErrorsResults = NodeContext.ErrorsResults;

            // Both event tabs get the advance event and share the copy's Listeners collection.
            tabForwardEventTips.EventType = "advance";
            tabForwardEventTips.SrcListenerLst = this.tempSubProcess.Listeners;

            tabForwardEvent.EventName = "advance";
            tabForwardEvent.CurrentNode = this.tempSubProcess;
            tabForwardEvent.SrcListenerLst = this.tempSubProcess.Listeners;
        }

        /// <summary>
        /// 添加控件
        /// </summary>
        private void AddControlTvItem()
        {
            //校验相关UI
            ValidationTool.ValidaTvItem(NodeContext.ErrorsResults, GetDicValidaUI());

            // The tree ends with three roots. The general item holds form, multi-instance and main
            // entity children, the call rules item has none, and the forward rules item holds
            // reminder and event children.
            List<TreeViewItem> mainItems = new List<TreeViewItem>();     
            //添加常规
            tvItemSubProcessBase.Header = "常规";
            tvItemSubProcessBase.Tag = tabSubProcessBase;
            tvItemUIandUITemplate.Header = "表单";
            tvItemUIandUITemplate.Tag = tabUIandUITemplate;
            tvItemSubProcessBase.Items.Add(tvItemUIandUITemplate);
            tvItemInstances.Header = "多实例";
            tvItemInstances.Tag = tabInstances;
            tvItemSubProcessBase.Items.Add(tvItemInstances);
            tvItemMainEntity.Header = "主实体";
            tvItemMainEntity.Tag = tabMainEntity;
            tvItemSubProcessBase.Items.Add(tvItemMainEntity);
            mainItems.Add(tvItemSubProcessBase);
            //添加Call
            tvItemRuleCall.Header = "执行";
            tvItemRuleCall.Tag = tabRuleCall;
            mainItems.Add(tvItemRuleCall);
            //添加Forward
            tvItemRuleForward.Header = "流转";
            tvItemRuleForward.Tag = tabRuleForward;
            tvItemForwardEventTip.Header = "提醒";
            tvItemForwardEventTip.Tag = tabForwardEventTips;
            tvItemRuleForward.Items.Add(tvItemForwardEventTip);
            tvItemForwardEvent.Header = "事件";
            tvItemForwardEvent.Tag = tabForwardEvent;
            tvItemRuleForward.Items.Add(tvItemForwardEvent);
            mainItems.Add(tvItemRuleForward);
            // The tree control receives the content area and the root list, and each item's Tag
            // carries the tab page it stands for.
            controlTabTree.ContentControl = contentControl;
            controlTabTree.ListTvItem = mainItems;
                      
        }        

        #region 事件
        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {           
            // If the current tab does not save, the window stays open and the node is left
            // untouched.
            if (!controlTabTree.SaveCurrentTab())
            {
                return;
            }
            // These collections on the real node are emptied before SaveAfter receives both the
            // edited copy and the node, so Unit holds none of its old names, rules or entities
            // when SaveAfter runs.
            Unit.Names.Clear();
            Unit.Range.CallActivityRules.Clear();
            Unit.NoticeRules.Clear();
            Unit.AdvanceRules.Clear();
            Unit.Entities.Clear();
            NodeHandler.SaveAfter(tempSubProcess, Unit, this);            
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion
        /// <summary>
        /// 得到需要校验的控件集合
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetDicValidaUI()
        {
            // Maps each validated field path to the tree item that owns it, so ValidationTool can
            // flag that item. A path is an object's ObjectPath, then ProcessPathSeparator, then
            // the field name, or a collection's own ObjectPath. Three paths point at the general
            // item, and the rest point at the forward, call and form items. Add throws if two
            // paths come out equal.
            Dictionary<string, object> result = new Dictionary<string, object>();
            //<!--子流程多实例数-->
            string srcUri = tempSubProcess.MultiInstance.ObjectPath + ProcessPath.ProcessPathSeparator + "Instances";
            result.Add(srcUri, tvItemSubProcessBase);
            //<!--子流程多实例类型-->
            srcUri = tempSubProcess.MultiInstance.ObjectPath + ProcessPath.ProcessPathSeparator + "ExecuteMode";
            result.Add(srcUri, tvItemSubProcessBase);
            //<!--子流程名称-->
            srcUri = this.tempSubProcess.ObjectPath + ProcessPath.ProcessPathSeparator + "Name";
            result.Add(srcUri, tvItemSubProcessBase);
            //<!--向前流转规则集合-->
            srcUri = this.tempSubProcess.AdvanceRules.ObjectPath;
            result.Add(srcUri, tvItemRuleForward);
            //<!--子流程向前流转的执行规则-->
            srcUri = this.tempSubProcess.Range.CallActivityRules.ObjectPath;
            result.Add(srcUri, tvItemRuleCall);
            //<!--列表显示　　信息UI，区分大小写-->
            srcUri = this.tempSubProcess.Range.UI.ObjectPath;
            result.Add(srcUri, tvItemUIandUITemplate);
            return result;
        }
    }
}
