/*
 * Edits one workflow Process node in a child window, using a tree of tabs. On Loaded, it takes the
 * node from NodeContext and fills a separate working Process from it through CloneTools.CloneNode.
 * Every tab is pointed at collections of that working object rather than at the node, and the tree
 * items that select the tabs are built afterwards. OK saves the open tab, empties the node's
 * collections and passes the working object, the node and the window to NodeHandler.SaveAfter;
 * Cancel only sets DialogResult to false. NodeContext.ErrorsResults is shared by the general
 * control and several tabs, and a path-to-item map marks the tree items tied to validation errors.
 */
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Common.Validators;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VALRELIO.Workflow.Designer
{
    using Process = VALRELIO.Workflow.Process.Process;

    public partial class FrmProcess : MyFrmChildWindow
    {
        /// <summary>
        /// The node being edited, set from NodeContext during load. The setter also sets the window
        /// title to the node name followed by "  属性", so a name of "Order" gives "Order  属性";
        /// assigning null keeps the previous title.
        /// </summary>
        public Process Unit
        {
            get { return _uit; }
            set
            {
                _uit = value;
                if (_uit != null)
                {
                    this.Title = string.Format("{0}", _uit.Name + "  属性");
                }
            }
        }

        //节点对象
        Process tempProcessObject = new Process();//克隆对象
        private Process _uit;//原对象
        /// <summary>
        /// General-settings control. It is configured in InitPage and becomes the Tag of the root
        /// tree item.
        /// </summary>
        ClUnit controlUnit = new ClUnit();

        TabMainEntity tabMainEntity = new TabMainEntity();
        TabUIandUITemplate tabUIandUITemplate = new TabUIandUITemplate();

        /// <summary>
        /// Each trigger tab receives the same Triggers list of the working object and is told which
        /// action it edits through ActionType. The matching tip and event tabs share the working
        /// object's Listeners list.
        /// </summary>
        TabTrigger tabStart = new TabTrigger();
        TabEventRuleTip tabStartEventTips = new TabEventRuleTip();
        TabEvents tabStartEvent = new TabEvents();

        TabRuleStart tabRuleStart = new TabRuleStart();

        TabTrigger tabAbort = new TabTrigger();
        TabRuleTrigger tabAbortTrigger = new TabRuleTrigger();
        TabEventRuleTip tabAbortEventTips = new TabEventRuleTip();
        TabEvents tabAbortEvent = new TabEvents();

        TabTrigger tabDell = new TabTrigger();
        TabEventRuleTip tabDellEventTips = new TabEventRuleTip();
        TabEvents tabDellEvent = new TabEvents();

        TabTrigger tabPause = new TabTrigger();
        TabEventRuleTip tabPauseEventTips = new TabEventRuleTip();
        TabEvents tabPauseEvent = new TabEvents();

        TabTrigger tabPlay = new TabTrigger();
        TabRuleTrigger tabPlayTrigger = new TabRuleTrigger();
        TabEventRuleTip tabPlayEventTips = new TabEventRuleTip();
        TabEvents tabPlayEvent = new TabEvents();

        /// <summary>
        /// Finish and timeout have only a reminder tab and an event tab; no TabTrigger is declared
        /// for them.
        /// </summary>
        TabEventRuleTip tabFinishtEventTips = new TabEventRuleTip();
        TabEvents tabFinishEvent = new TabEvents();

        TabEventRuleTip tabTimeOutEventTips = new TabEventRuleTip();
        TabEvents tabTimeOutEvent = new TabEvents();

        TabOrgsRange tabOrgsRange = new TabOrgsRange();

        TabTrigger tabRefresh = new TabTrigger();

        TabProperty tabGridProperty = new TabProperty();

        TreeViewItem tvItemUnit = new TreeViewItem();
        TreeViewItem tvItemMainEntity = new TreeViewItem();
        TreeViewItem tvItemUIandUITemplate = new TreeViewItem();

        TreeViewItem tvItemStart = new TreeViewItem();
        TreeViewItem tvItemStartEventTip = new TreeViewItem();
        TreeViewItem tvItemStartEvent = new TreeViewItem();

        TreeViewItem tvItemRuleStart = new TreeViewItem();

        TreeViewItem tvItemAbort = new TreeViewItem();
        TreeViewItem tvItemAbortTrigger = new TreeViewItem();
        TreeViewItem tvItemAbortEventTip = new TreeViewItem();
        TreeViewItem tvItemAbortEvent = new TreeViewItem();

        TreeViewItem tvItemDell = new TreeViewItem();
        TreeViewItem tvItemDellEventTip = new TreeViewItem();
        TreeViewItem tvItemDellEvent = new TreeViewItem();

        TreeViewItem tvItemPause = new TreeViewItem();
        TreeViewItem tvItemPauseEventTip = new TreeViewItem();
        TreeViewItem tvItemPauseEvent = new TreeViewItem();

        TreeViewItem tvItemPlay = new TreeViewItem();
        TreeViewItem tvItemPlayTrigger = new TreeViewItem();
        TreeViewItem tvItemPlayEventTip = new TreeViewItem();
        TreeViewItem tvItemPlayEvent = new TreeViewItem();

        TreeViewItem tvItemFinish = new TreeViewItem();
        TreeViewItem tvItemFinishEventTip = new TreeViewItem();
        TreeViewItem tvItemFinishEvent = new TreeViewItem();

        TreeViewItem tvItemTimeOut = new TreeViewItem();
        TreeViewItem tvItemTimeOutEventTip = new TreeViewItem();
        TreeViewItem tvItemTimeOutEvent = new TreeViewItem();

        TreeViewItem tvItemOrgsRange = new TreeViewItem();

        TreeViewItem tvItemRefresh = new TreeViewItem();

        TreeViewItem tvItemGridProperty = new TreeViewItem();
        TreeViewItem tvItemSubscriber = new TreeViewItem();//订阅人

        /// <summary>
        /// Registers the window as CurrentWinInfo.CurrentUnitWindow right away. Everything that
        /// reads NodeContext is deferred to the Loaded handler.
        /// </summary>
        public FrmProcess(ViewDilalogParam param)
            : base(param)
        {
            InitializeComponent();
            CurrentWinInfo.CurrentUnitWindow = this;
            this.Loaded += new RoutedEventHandler(DlgPropertyProcess_Loaded);
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DlgPropertyProcess_Loaded(object sender, RoutedEventArgs e)
        {
            // With no context, or a node that is not a Process, loading stops here, so no tab is
            // configured and the tree stays empty.
            if (! IsGetNodeFormNodeContext())
            {
                return;
            }

            // The order matters: InitPage binds tabs to the working object's collections, so the
            // copy has to be filled first, and AddControlTvItem uses the tabs configured by
            // InitPage.
            CloneTools.CloneNode(Unit, tempProcessObject, false, true);//克隆对象
            InitPage();
            AddControlTvItem();
        }

        /// <summary>
        /// 获取节点对象
        /// </summary>
        private bool IsGetNodeFormNodeContext()
        {
            bool rs = false;
            // A null context returns false before Unit is touched, so the title keeps its previous
            // value.
            if (this.NodeContext == null)
            {
                return rs = false;
            }
            // Assigning through the property also updates the title. The `as` cast yields null for
            // any node that is not a Process, which makes the method return false.
            Unit = this.NodeContext.Node as Process;
            if (Unit == null)
            {
                rs= false;
            }
            else
            {
                rs = true;
            }
            return rs;
        }

        /// <summary>
        /// 初始化窗口对象
        /// </summary>
        private void InitPage()
        {
            // The general control reads the working object, shares the context's error list and
            // runs its own UI validation before the tabs are set up.
            controlUnit.IsReadOnlyCode = true;
            controlUnit.ReceiveNode = tempProcessObject;
            controlUnit.ErrorsResults = this.NodeContext.ErrorsResults;
            controlUnit.ValidaUI();

            //中止
            Trigger tempAbortTrigger = tempProcessObject.Triggers.FirstOrDefault(p => p.Action == "abort");
           
            // Takes the first trigger whose Action is "abort". If there is none, an empty one is
            // added to the working object so the abort rule tab has a TriggerRules list to edit;
            // the node itself only changes on save.
            if (tempAbortTrigger == null)
            {
                tempAbortTrigger = new Trigger();
                tempAbortTrigger.Action = "abort";
                tempProcessObject.AddTrigger(tempAbortTrigger);
            }

            //激活
            Trigger tempPlayTrigger = tempProcessObject.Triggers.FirstOrDefault(p => p.Action == "play");
          
            // Same lookup as for abort, here for the "play" trigger whose rules the play rule tab
            // edits.
            if (tempPlayTrigger == null)
            {
                tempPlayTrigger = new Trigger();
                tempPlayTrigger.Action = "play";
                tempProcessObject.AddTrigger(tempPlayTrigger);
            }

            tabMainEntity.Entitylst = this.tempProcessObject.Entities;
            tabUIandUITemplate.ReceiveUI = this.tempProcessObject.UI;
            // Pipe-separated list of the three template types the form tab offers.
            tabUIandUITemplate.UITemplateType = "UI|UI_Approval|UI_Vote";
            tabUIandUITemplate.ErrorsResults = this.NodeContext.ErrorsResults;

            //启动
            tabStart.IsDisplayTimer = true;
            // The start tab is the only trigger tab with the timer shown; abort, delete, pause,
            // play and refresh all set IsDisplayTimer to false.
            tabStart.ActionType = "start";
            tabStart.Triggers = tempProcessObject.Triggers;
            tabStartEventTips.EventType = "start";
            tabStartEventTips.SrcListenerLst = tempProcessObject.Listeners;
            tabStartEvent.EventName = "start";
            tabStartEvent.CurrentNode = tempProcessObject;
            tabStartEvent.SrcListenerLst = tempProcessObject.Listeners;

            //流程执行路由
            tabRuleStart.ReceiveRuleLst = tempProcessObject.StartRuleHandler.Rules;
            tabRuleStart.ErrorsResults = this.NodeContext.ErrorsResults;

            //中止
            tabAbort.IsDisplayTimer = false;
            tabAbort.ActionType = "abort";
            tabAbort.Triggers = tempProcessObject.Triggers;
            // Edits the rules of the abort trigger found or created above, not a copy of them.
            tabAbortTrigger.ReceiveRuleLst = tempAbortTrigger.TriggerRules;
            tabAbortTrigger.ErrorsResults = this.NodeContext.ErrorsResults;
            tabAbortEventTips.EventType = "abort";
            tabAbortEventTips.SrcListenerLst = tempProcessObject.Listeners;
            tabAbortEvent.EventName = "abort";
            tabAbortEvent.CurrentNode = tempProcessObject;
            tabAbortEvent.SrcListenerLst = tempProcessObject.Listeners;
            
            //删除
            tabDell.IsDisplayTimer = false;
            // "dell" is the action and event key used for deletion, both for triggers and for
            // listeners.
            tabDell.ActionType = "dell";
            tabDell.Triggers = tempProcessObject.Triggers;
            tabDellEventTips.EventType = "dell";
            tabDellEventTips.SrcListenerLst = tempProcessObject.Listeners;
            tabDellEvent.EventName = "dell";
            tabDellEvent.CurrentNode = tempProcessObject;
            tabDellEvent.SrcListenerLst = tempProcessObject.Listeners;

            //挂起
            tabPause.IsDisplayTimer = false;
            tabPause.ActionType = "pause";
            tabPause.Triggers = tempProcessObject.Triggers;
            tabPauseEventTips.EventType = "pause";
            tabPauseEventTips.SrcListenerLst = tempProcessObject.Listeners;
            tabPauseEvent.EventName = "pause";
            tabPauseEvent.CurrentNode = tempProcessObject;
            tabPauseEvent.SrcListenerLst = tempProcessObject.Listeners;

            //激活
            tabPlay.IsDisplayTimer = false;
            tabPlay.ActionType = "play";
            tabPlay.Triggers = tempProcessObject.Triggers;
            // Points at the play trigger found or created at the top of this method.
            tabPlayTrigger.ReceiveRuleLst = tempPlayTrigger.TriggerRules;
            tabPlayTrigger.ErrorsResults = this.NodeContext.ErrorsResults;
            tabPlayEventTips.EventType = "play";
            tabPlayEventTips.SrcListenerLst = tempProcessObject.Listeners;
            tabPlayEvent.EventName = "play";
            tabPlayEvent.CurrentNode = tempProcessObject;
            tabPlayEvent.SrcListenerLst = tempProcessObject.Listeners;
            
            //完成
            tabFinishtEventTips.EventType = "finish";
            tabFinishtEventTips.SrcListenerLst = tempProcessObject.Listeners;
            tabFinishEvent.EventName = "finish";
            tabFinishEvent.CurrentNode = tempProcessObject;
            tabFinishEvent.SrcListenerLst = tempProcessObject.Listeners;
            
            //超时
            tabTimeOutEventTips.EventType = "timeout";
            tabTimeOutEventTips.SrcListenerLst = tempProcessObject.Listeners;
            tabTimeOutEvent.EventName = "timeout";
            tabTimeOutEvent.CurrentNode = tempProcessObject;
            tabTimeOutEvent.SrcListenerLst = tempProcessObject.Listeners;

            //组织范围
            tabOrgsRange = new TabOrgsRange();
            tabOrgsRange.ReceiveData = tempProcessObject.Orgs;
            
            //同步事件
            tabRefresh.IsDisplayTimer = false;
            tabRefresh.ActionType = "refresh";
            tabRefresh.Triggers = tempProcessObject.Triggers;

            //属性
            tabGridProperty.ReceivePropertyList = tempProcessObject.Properties;
            tabGridProperty.ErrorsResults = this.NodeContext.ErrorsResults;

            //添加属性到属性缓存
            EntityAndPropertytransfers.AddProcessProperty(tempProcessObject.Properties);
        }

        /// <summary>
        /// 添加树形列表项
        /// </summary>
        private void AddControlTvItem()
        {
            // Error marking runs first, using the path map from GetDicValidaUI, which is built
            // from the working object's paths.
            ValidationTool.ValidaTvItem(this.NodeContext.ErrorsResults, this.GetDicValidaUI());
            List<TreeViewItem> listTemp = new List<TreeViewItem>();

            // The root "常规" item holds the general control and has the form, main entity and
            // organisation range items as children.
            this.tvItemUnit.Header = "常规";
            this.tvItemUnit.Tag = controlUnit;

            this.tvItemUIandUITemplate.Header = "表单";
            this.tvItemUIandUITemplate.Tag = tabUIandUITemplate;

            this.tvItemUnit.Items.Add(tvItemUIandUITemplate);

            this.tvItemMainEntity.Header = "主实体";
            this.tvItemMainEntity.Tag = tabMainEntity;
            this.tvItemUnit.Items.Add(tvItemMainEntity);

            this.tvItemOrgsRange.Header = "组织范围";
            this.tvItemOrgsRange.Tag = tabOrgsRange;
            this.tvItemUnit.Items.Add(tvItemOrgsRange);

            // Top-level order: general, start, execute, finish, timeout, abort, delete, play,
            // refresh, variables.
            listTemp.Add(this.tvItemUnit);


            //启动
            this.tvItemStart.Header = "启动";
            this.tvItemStart.Tag = tabStart;

            this.tvItemStartEventTip.Header = "提醒";
            this.tvItemStartEventTip.Tag = tabStartEventTips;

            this.tvItemStartEvent.Header = "事件";
            this.tvItemStartEvent.Tag = tabStartEvent;

            this.tvItemStart.Items.Add(this.tvItemStartEventTip);
            this.tvItemStart.Items.Add(this.tvItemStartEvent);

            listTemp.Add(this.tvItemStart);

            //执行路由
            this.tvItemRuleStart.Header = "执行";
            this.tvItemRuleStart.Tag = tabRuleStart;
            listTemp.Add(this.tvItemRuleStart);

            //完成事件
            this.tvItemFinish.Header = "完成";
            // The finish parent and its "提醒" child carry the same tab instance, so both items show
            // the reminder tab.
            this.tvItemFinish.Tag = tabFinishtEventTips;

            this.tvItemFinishEventTip.Header = "提醒";
            this.tvItemFinishEventTip.Tag = tabFinishtEventTips;

            this.tvItemFinishEvent.Header = "事件";
            this.tvItemFinishEvent.Tag = tabFinishEvent;

            this.tvItemFinish.Items.Add(this.tvItemFinishEventTip);
            this.tvItemFinish.Items.Add(this.tvItemFinishEvent);

            listTemp.Add(this.tvItemFinish);

            //超时事件
            this.tvItemTimeOut.Header = "超时";
            // As with finish, the timeout parent and its reminder child share one tab instance.
            this.tvItemTimeOut.Tag = tabTimeOutEventTips;

            this.tvItemTimeOutEventTip.Header = "提醒";
            this.tvItemTimeOutEventTip.Tag = tabTimeOutEventTips;

            this.tvItemTimeOutEvent.Header = "事件";
            this.tvItemTimeOutEvent.Tag = tabTimeOutEvent;

            this.tvItemTimeOut.Items.Add(this.tvItemTimeOutEventTip);
            this.tvItemTimeOut.Items.Add(this.tvItemTimeOutEvent);

            listTemp.Add(this.tvItemTimeOut);

            //中止
            this.tvItemAbort.Header = "中止";
            this.tvItemAbort.Tag = tabAbort;

            this.tvItemAbortTrigger.Header = "申请";
            this.tvItemAbortTrigger.Tag = tabAbortTrigger;

            this.tvItemAbortEventTip.Header = "提醒";
            this.tvItemAbortEventTip.Tag = tabAbortEventTips;

            this.tvItemAbortEvent.Header = "事件";
            this.tvItemAbortEvent.Tag = tabAbortEvent;

            this.tvItemAbort.Items.Add(this.tvItemAbortTrigger);
            this.tvItemAbort.Items.Add(this.tvItemAbortEventTip);
            this.tvItemAbort.Items.Add(this.tvItemAbortEvent);

            listTemp.Add(this.tvItemAbort);

            //删除
            this.tvItemDell.Header = "删除";
            this.tvItemDell.Tag = tabDell;

            this.tvItemDellEventTip.Header = "提醒";
            this.tvItemDellEventTip.Tag = tabDellEventTips;

            this.tvItemDellEvent.Header = "事件";
            this.tvItemDellEvent.Tag = tabDellEvent;

            this.tvItemDell.Items.Add(this.tvItemDellEventTip);
            this.tvItemDell.Items.Add(this.tvItemDellEvent);

            listTemp.Add(this.tvItemDell);

            //激活
            this.tvItemPlay.Header = "激活";
            this.tvItemPlay.Tag = tabPlay;

            this.tvItemPlayTrigger.Header = "申请";
            this.tvItemPlayTrigger.Tag = tabPlayTrigger;

            this.tvItemPlayEventTip.Header = "提醒";
            this.tvItemPlayEventTip.Tag = tabPlayEventTips;

            this.tvItemPlayEvent.Header = "事件";
            this.tvItemPlayEvent.Tag = tabPlayEvent;

            this.tvItemPlay.Items.Add(this.tvItemPlayTrigger);
            this.tvItemPlay.Items.Add(this.tvItemPlayEventTip);
            this.tvItemPlay.Items.Add(this.tvItemPlayEvent);

            listTemp.Add(this.tvItemPlay);

            //同步
            this.tvItemRefresh.Header = "同步";
            this.tvItemRefresh.Tag = tabRefresh;
            listTemp.Add(this.tvItemRefresh);

            //属性
            this.tvItemGridProperty.Header = "变量";
            this.tvItemGridProperty.Tag = tabGridProperty;
            listTemp.Add(this.tvItemGridProperty);



            // The tab controls travel as Tags. controlTabTree receives the content host and the
            // ordered list of top-level items.
            controlTabTree.ContentControl = contentControl;
            controlTabTree.ListTvItem = listTemp;
        }

        /// <summary>
        /// 保存按钮
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // If the current tab does not save, the handler returns, leaving the window open and
            // the node untouched.
            if (! this.controlTabTree.SaveCurrentTab())
            {
                return;
            }

            // Nine collections of the node are emptied before the working object and the node are
            // handed to NodeHandler.SaveAfter. Once this point is reached, a failure inside
            // SaveAfter leaves these collections empty.
            Unit.Names.Clear();
            Unit.Orgs.Clear();
            Unit.Urgers.Clear();
            Unit.StartRuleHandler.Rules.Clear();
            Unit.NoticeRuleHandler.Rules.Clear();
            Unit.Listeners.Clear();
            Unit.Properties.Clear();
            Unit.Attributes.Clear();
            Unit.Entities.Clear();

            NodeHandler.SaveAfter(tempProcessObject, Unit, this);
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            
            // Only the dialog result is set; this handler does not write anything back to the
            // node.
            this.DialogResult = false;
        }

        /// <summary>
        /// Maps validation object paths to the tree items that show them. Member keys are the
        /// owner's ObjectPath, then ProcessPathSeparator, then the member name; with a path "P" and
        /// separator "/", for example, Name gives "P/Name". Name and Version both point to the
        /// general item. The UI key is the UI object's path with no suffix. Dictionary.Add throws
        /// ArgumentException if two keys are equal.
        /// </summary>
        private Dictionary<string, object> GetDicValidaUI()
        {
            Dictionary<string, object> _Dic = new Dictionary<string, object>();
            string strKey = string.Empty;
            strKey = tempProcessObject.ObjectPath + ProcessPath.ProcessPathSeparator + "Name";
            _Dic.Add(strKey, tvItemUnit);

            strKey = tempProcessObject.ObjectPath + ProcessPath.ProcessPathSeparator + "Version";
            _Dic.Add(strKey, this.tvItemUnit);

            strKey = tempProcessObject.StartRuleHandler.ObjectPath + ProcessPath.ProcessPathSeparator + "Rules";
            _Dic.Add(strKey, this.tvItemRuleStart);

            strKey = tempProcessObject.ObjectPath + ProcessPath.ProcessPathSeparator + "Properties";
            _Dic.Add(strKey, this.tvItemGridProperty);

            strKey = tempProcessObject.ObjectPath + ProcessPath.ProcessPathSeparator + "Entities";
            _Dic.Add(strKey, this.tvItemSubscriber);

            strKey = tempProcessObject.UI.ObjectPath;
            _Dic.Add(strKey, this.tvItemUIandUITemplate);

            return _Dic;
        }
    }
}
