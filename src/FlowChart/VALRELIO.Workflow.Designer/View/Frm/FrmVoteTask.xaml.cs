/*
 * Property dialog for a vote task node of the flow chart. On load it takes the VoteTask from
 * NodeContext and clones it into tempUnit. It then hands parts of that copy and the node's
 * validation results to a set of tab pages. Next it builds a tree whose items carry those pages in
 * Tag and gives the tree to controlTabTree. OK saves the page on screen, empties several
 * collections of the original Unit, and passes copy, original and window to NodeHandler.SaveAfter.
 * Cancel just closes with a false result.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Designer
{
    public partial class FrmVoteTask : MyFrmChildWindow
    {
        private VoteTask _unit;
        /// <summary>
        /// Working copy filled by CloneNode on load; most tab pages are bound to parts of this copy
        /// rather than to Unit, and OKButton_Click passes both to NodeHandler.SaveAfter.
        /// </summary>
        private VoteTask tempUnit = new VoteTask();

        public VoteTask Unit
        {
            get { return _unit; }
            // Setting Unit also sets the window title to the task name followed by 属性.
            set
            {
                _unit = value;
                Title = string.Format("{0}", _unit.Name + "  属性");
            }
        }

        #region 页面

        /// <summary>
        /// One page per tree entry, created with the window. Each page gets its data in InitPage
        /// and is reachable through the Tag of its tree item.
        /// </summary>
        private TabUserTask tabUserTask = new TabUserTask();
        private TabSkip tabSkip = new TabSkip();
        private TabInstances tabInstances = new TabInstances();
        private TabUIandUITemplate tabUIandUITemplate = new TabUIandUITemplate();

        private TabRuleVote tabRuleVote = new TabRuleVote();
        private TabRuleExecution tabRuleExecution = new TabRuleExecution();
        private TabRuleTrans tabRuleTrans = new TabRuleTrans();
        /// <summary>
        /// The transfer, forward, back and timeout branches each get their own reminder and event
        /// page pair. All of them are bound to the same Listeners list and are told apart by the
        /// event string set in InitPage.
        /// </summary>
        private TabEventRuleTip tabTransEventTips = new TabEventRuleTip();
        private TabEvents tabTransEvent = new TabEvents();

        private TabRuleCC tabRuleCC = new TabRuleCC();
        private TabRuleForward tabRuleForward = new TabRuleForward();
        private TabEventRuleTip tabForwardEventTips = new TabEventRuleTip();
        private TabEvents tabForwardEvent = new TabEvents();
        private TabRuleBack tabRuleBack = new TabRuleBack();
        private TabEventRuleTip tabBackEventTips = new TabEventRuleTip();
        private TabEvents tabBackEvent = new TabEvents();

        private TabEventRuleTip tabTimeOutEventTips = new TabEventRuleTip();
        private TabEvents tabTimeOutEvent = new TabEvents();
        private TabProperty tabProperty = new TabProperty();

        #endregion

        #region 树节点
        /// <summary>
        /// Tree items whose Tag holds the page they stand for; GetDicValidaUI also uses them as the
        /// targets for marking validation errors.
        /// </summary>
        TreeViewItem tvItemUserTaskBase = new TreeViewItem();
        TreeViewItem tvItemSkip = new TreeViewItem();
        TreeViewItem tvItemInstances = new TreeViewItem();
        TreeViewItem tvItemUIandUITemplate = new TreeViewItem();

        TreeViewItem tvItemRuleVote = new TreeViewItem();
        TreeViewItem tvItemRuleExecution = new TreeViewItem();
        TreeViewItem tvItemRuleTrans = new TreeViewItem();
        TreeViewItem tvItemTransEventTip = new TreeViewItem();
        TreeViewItem tvItemTransEvent = new TreeViewItem();


        TreeViewItem tvItemRuleCC = new TreeViewItem();
        TreeViewItem tvItemRuleForward = new TreeViewItem();
        TreeViewItem tvItemForwardEventTip = new TreeViewItem();
        TreeViewItem tvItemForwardEvent = new TreeViewItem();
        TreeViewItem tvItemRuleBack = new TreeViewItem();
        TreeViewItem tvItemBackEventTip = new TreeViewItem();
        TreeViewItem tvItemBackEvent = new TreeViewItem();

        TreeViewItem tvItemTimeOut = new TreeViewItem();
        TreeViewItem tvItemTimeOutEventTip = new TreeViewItem();
        TreeViewItem tvItemTimeOutEvent = new TreeViewItem();
        TreeViewItem tvItemProperty = new TreeViewItem();

        TreeViewItem tvItemSubscriber = new TreeViewItem();
        #endregion

        public FrmVoteTask(ViewDilalogParam param)
            : base(param)
        {
            InitializeComponent();           
            // Records this window as the current unit window before it loads.
            CurrentWinInfo.CurrentUnitWindow = this;
            this.Loaded += DlgPropertyVoteTask_Loaded;
        }
        /// <summary>
        /// Stops without building any page when the node context holds no VoteTask. Otherwise order
        /// matters: the copy must be filled before InitPage binds pages to it, and pages must be
        /// bound before the tree that reaches them is handed over.
        /// </summary>
        private void DlgPropertyVoteTask_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsGetNodeFormNodeContext()) return;
            CloneTools.CloneNode(Unit, tempUnit, false, true);
            InitPage();
            AddControlTvItem();
        }

        /// <summary>
        /// Returns false when NodeContext is null or its node is not a VoteTask; assigning Unit
        /// here also sets the title.
        /// </summary>
        private bool IsGetNodeFormNodeContext()
        {
            var ret = false;
            if (NodeContext == null)
            {
                return ret = false;
            }

            Unit = NodeContext.Node as VoteTask;
            if (Unit == null)
            {
                ret = false;
            }
            else
                ret = true;
            return ret;
        }

        private void AddControlTvItem()
        {
            // Errors are mapped onto the tree items, using the path-to-item map from
            // GetDicValidaUI, before the items are arranged.
            ValidationTool.ValidaTvItem(NodeContext.ErrorsResults, GetDicValidaUI());
            List<TreeViewItem> tvItems = new List<TreeViewItem>();


            // The tree is built as follows. 常规 comes first, with children 表单, 忽略 and 多实例. Next
            // come top-level 会签, 执行 and 抄送. Then 流转, 回退 and 转发, each with 提醒 and 事件 children. Then
            // 超时 with the same two children, and finally 变量.
            tvItemUserTaskBase.Header = "常规";
            tvItemUserTaskBase.Tag = tabUserTask;

            tvItemUIandUITemplate.Header = "表单";
            tvItemUIandUITemplate.Tag = tabUIandUITemplate;
            tvItemUserTaskBase.Items.Add(tvItemUIandUITemplate);


            tvItemSkip.Header = "忽略";
            tvItemSkip.Tag = tabSkip;
            tvItemUserTaskBase.Items.Add(tvItemSkip);


            tvItemInstances.Header = "多实例";
            tvItemInstances.Tag = tabInstances;
            tvItemUserTaskBase.Items.Add(tvItemInstances);
            tvItems.Add(tvItemUserTaskBase);


            tvItemRuleVote.Header = "会签";
            tvItemRuleVote.Tag = tabRuleVote;
            tvItems.Add(tvItemRuleVote);


            tvItemRuleExecution.Header = "执行";
            tvItemRuleExecution.Tag = tabRuleExecution;
            tvItems.Add(tvItemRuleExecution);
          

          

            tvItemRuleCC.Header = "抄送";
            tvItemRuleCC.Tag = tabRuleCC;
            tvItems.Add(tvItemRuleCC);
 

            tvItemRuleForward.Header = "流转";
            tvItemRuleForward.Tag = tabRuleForward;

            tvItemForwardEventTip.Header = "提醒";
            tvItemForwardEventTip.Tag = tabForwardEventTips;
            tvItemForwardEvent.Header = "事件";
            tvItemForwardEvent.Tag = tabForwardEvent;

            tvItemRuleForward.Items.Add(tvItemForwardEventTip);
            tvItemRuleForward.Items.Add(tvItemForwardEvent);
            tvItems.Add(tvItemRuleForward);

            tvItemRuleBack.Header = "回退";
            tvItemRuleBack.Tag = tabRuleBack;

            tvItemBackEventTip.Header = "提醒";
            tvItemBackEventTip.Tag = tabBackEventTips;
            tvItemBackEvent.Header = "事件";
            tvItemBackEvent.Tag = tabBackEvent;

            tvItemRuleBack.Items.Add(tvItemBackEventTip);
            tvItemRuleBack.Items.Add(tvItemBackEvent);
            tvItems.Add(tvItemRuleBack);

         

            tvItemRuleTrans.Header = "转发";
            tvItemRuleTrans.Tag = tabRuleTrans;

            tvItemTransEventTip.Header = "提醒";
            tvItemTransEventTip.Tag = tabTransEventTips;
            tvItemTransEvent.Header = "事件";
            tvItemTransEvent.Tag = tabTransEvent;

            tvItemRuleTrans.Items.Add(tvItemTransEventTip);
            tvItemRuleTrans.Items.Add(tvItemTransEvent);
            tvItems.Add(tvItemRuleTrans);

            tvItemTimeOut.Header = "超时";
            // The 超时 parent carries the timeout reminder page, the same page object as its 提醒
            // child.
            tvItemTimeOut.Tag = tabTimeOutEventTips;
            
            tvItemTimeOutEventTip.Header = "提醒";
            tvItemTimeOutEventTip.Tag = tabTimeOutEventTips;
            tvItemTimeOutEvent.Header = "事件";
            tvItemTimeOutEvent.Tag = tabTimeOutEvent;

            tvItemTimeOut.Items.Add(tvItemTimeOutEventTip);
            tvItemTimeOut.Items.Add(tvItemTimeOutEvent);
            tvItems.Add(tvItemTimeOut);

            tvItemProperty.Header = "变量";
            tvItemProperty.Tag = tabProperty;
            tvItems.Add(tvItemProperty);

            // The tree control receives the content host and only the top-level list; child items
            // travel inside their parents' Items.
            controlTabTree.ContentControl = contentControl;
            controlTabTree.ListTvItem = tvItems;//将数据传给tabcontrol。
        }

        private void InitPage()
        {
            #region 任务

            // Most pages get parts of tempUnit, so their edits land on the copy; pages that show
            // errors also get NodeContext.ErrorsResults.
            tabUserTask.Unit = tempUnit;
            tabUserTask.ErrorsResults = NodeContext.ErrorsResults;

             
            tabSkip.ReceiveTaskUnit = tempUnit;

            tabInstances.SrcMultiInstance = tempUnit.MultiInstance;

            tabUIandUITemplate.ReceiveUI = tempUnit.UI;
            tabUIandUITemplate.UITemplateType = "UI_Vote";
            tabUIandUITemplate.ErrorsResults = NodeContext.ErrorsResults;

            #endregion

            #region 会签
            tabRuleVote.ReceiveRuleLst = tempUnit.VoteRules;
            tabRuleVote.ErrorsResults = NodeContext.ErrorsResults;

            tabRuleExecution.ReceiveRuleLst = tempUnit.UserRules;
            tabRuleExecution.ErrorsResults = NodeContext.ErrorsResults;

            tabRuleTrans.ReceiveRuleLst = tempUnit.TransRules;
            tabRuleTrans.ErrorsResults = NodeContext.ErrorsResults;

            tabTransEventTips.EventType = "trans";
            // Every branch's reminder and event pages share tempUnit.Listeners. The string trans
            // here, and advance, back and timeout below, is what separates them.
            tabTransEventTips.SrcListenerLst = tempUnit.Listeners;
            
            tabTransEvent.EventName = "trans";
            tabTransEvent.CurrentNode = tempUnit;
            tabTransEvent.SrcListenerLst = tempUnit.Listeners;
     
            
            #endregion

            #region 处理意见

            tabRuleCC.ReceiveRuleLst = tempUnit.CCRules;
            tabRuleCC.ErrorsResults = NodeContext.ErrorsResults;


            tabRuleForward.ReceiveRuleLst = tempUnit.AdvanceRules;
            // Unlike the other pages, the forward rule page gets the original Unit as CurrentUnit,
            // and the back rule page below gets it as Unit.
            tabRuleForward.CurrentUnit = Unit; 
            tabRuleForward.ErrorsResults = NodeContext.ErrorsResults;
       
         
            tabForwardEventTips.EventType = "advance";
            tabForwardEventTips.SrcListenerLst = tempUnit.Listeners;
            tabForwardEvent.EventName = "advance";
            tabForwardEvent.CurrentNode = tempUnit;
            tabForwardEvent.SrcListenerLst = tempUnit.Listeners;
          

            tabRuleBack.ReceiveRuleLst = tempUnit.BackRules;
            tabRuleBack.Unit = Unit;
            tabRuleBack.ErrorsResults = NodeContext.ErrorsResults;


         
            tabBackEventTips.EventType = "back";
            tabBackEventTips.SrcListenerLst = tempUnit.Listeners;
            tabBackEvent.EventName ="back";
            tabBackEvent.CurrentNode = tempUnit;
            tabBackEvent.SrcListenerLst = tempUnit.Listeners;
           
            #endregion

            #region 超时
            tabTimeOutEventTips.EventType = "timeout";
            tabTimeOutEventTips.SrcListenerLst = tempUnit.Listeners;
            tabTimeOutEvent.EventName = "timeout";
            tabTimeOutEvent.CurrentNode = tempUnit;
            tabTimeOutEvent.SrcListenerLst = tempUnit.Listeners;

            #endregion

            #region 变量

            tabProperty.ReceivePropertyList = tempUnit.Properties;
            // Passes the copied Properties and tempUnit's Process to EntityAndPropertytransfers;
            // the same list object is already set on the variable page.
            EntityAndPropertytransfers.JoinProcessByNodeProperty(tempUnit.Properties, tempUnit.Process);
                
            
            tabProperty.ErrorsResults = NodeContext.ErrorsResults;
            #endregion

        }

        #region 事件


        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // If the visible page fails to save, the window stays open and Unit is not touched.
            if (!this.controlTabTree.SaveCurrentTab())
            {
                return;
            }
            #region 重新组织数据
            // These collections on Unit are emptied before NodeHandler.SaveAfter receives the
            // edited copy, the original and this window.
            Unit.Names.Clear();
            Unit.AdvanceRules.Clear();
            Unit.Attributes.Clear();
            Unit.BackRules.Clear();
            Unit.Listeners.Clear();
            Unit.NoticeRules.Clear();
            Unit.Properties.Clear();
            Unit.Entities.Clear();
            Unit.UserRules.Clear();
            #endregion

            NodeHandler.SaveAfter(tempUnit, Unit, this);
        }


        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog with a false result; nothing is written back to Unit here.
            this.DialogResult = false;
        }

        #endregion


        /// <summary>
        /// Maps validation paths to the tree items that should show them. The template value, the
        /// multi-instance Instances and ExecuteMode, and the task Name all point to 常规. The UI,
        /// each rule list, the properties and the entities point to their own item. Dictionary.Add
        /// throws if two of these paths are equal.
        /// </summary>
        private Dictionary<string, object> GetDicValidaUI()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string key = tempUnit.UI.Template.ObjectPath + VALRELIO.Workflow.Common.Validators.ProcessPath.ProcessPathSeparator + "Value";
            dic.Add(key, this.tvItemUserTaskBase);

            key = tempUnit.MultiInstance.ObjectPath + VALRELIO.Workflow.Common.Validators.ProcessPath.ProcessPathSeparator + "Instances";
            dic.Add(key, this.tvItemUserTaskBase);

            key = tempUnit.MultiInstance.ObjectPath + VALRELIO.Workflow.Common.Validators.ProcessPath.ProcessPathSeparator + "ExecuteMode";
            dic.Add(key, this.tvItemUserTaskBase);

            key = tempUnit.ObjectPath + VALRELIO.Workflow.Common.Validators.ProcessPath.ProcessPathSeparator + "Name";
            dic.Add(key, this.tvItemUserTaskBase);

            key = tempUnit.UI.ObjectPath;
            dic.Add(key, this.tvItemUIandUITemplate);

            //会签
            key = tempUnit.VoteRules.ObjectPath;
            dic.Add(key, this.tvItemRuleVote);
            key = tempUnit.UserRules.ObjectPath;
            dic.Add(key, this.tvItemRuleExecution);
            key = tempUnit.CCRules.ObjectPath;
            dic.Add(key, this.tvItemRuleCC);
            key = tempUnit.TransRules.ObjectPath;
            dic.Add(key, this.tvItemRuleTrans);
            key = tempUnit.AdvanceRules.ObjectPath;
            dic.Add(key, this.tvItemRuleForward);
            key = tempUnit.BackRules.ObjectPath;
            dic.Add(key, this.tvItemRuleBack);
            key = tempUnit.Properties.ObjectPath;
            dic.Add(key, this.tvItemProperty);
            key = tempUnit.Entities.ObjectPath;
            dic.Add(key, this.tvItemSubscriber);

            return dic;
        }
    }
}
