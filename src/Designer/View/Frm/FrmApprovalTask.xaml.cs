/*
 * Property dialog for an approval task node. When loaded it takes the node from NodeContext, fills
 * a separate ApprovalTask from it with CloneTools, and hands that copy's rule lists, listeners,
 * properties and UI settings to one tab control per section, together with the shared error
 * results. Validation errors are matched to tree items by object path, then a tree of headed
 * items, each carrying its tab in Tag, is passed to controlTabTree with the content host. OK first
 * asks controlTabTree to save the open tab, then empties several collections on the original node
 * and passes the copy and the original to NodeHandler.SaveAfter.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Designer
{
    public partial class FrmApprovalTask : MyFrmChildWindow
    {
        /// <summary>
        /// The node being edited, taken from NodeContext.Node on load.
        /// </summary>
        private ApprovalTask _unit;

        public ApprovalTask Unit
        {
            get { return _unit; }
            // Also retitles the window with the node name followed by the properties label; null
            // leaves the title unchanged.
            set
            {
                _unit = value;
                if (_unit != null)
                {
                    this.Title = string.Format("{0}", _unit.Name + "  属性");
                }
            }
        }

        /// <summary>
        /// Working copy that most tabs edit; filled from Unit on load.
        /// </summary>
        ApprovalTask tempUnit = new ApprovalTask();

        // 常规 Tab
        private TabUserTask tabUserTask = new TabUserTask();
        private TabSkip tabSkip = new TabSkip();
        private TabInstances tabInstances = new TabInstances();
        private TabUIandUITemplate tabUIandUITemplate = new TabUIandUITemplate();
        // 审批Tab
        TabRuleApproval tabRuleApproval = new TabRuleApproval();
        // 执行Tab
        TabRuleExecution tabRuleExecution = new TabRuleExecution();
        // 转发Tab
        private TabRuleTrans tabRuleTrans = new TabRuleTrans();
        private TabEventRuleTip tabTransEventTips = new TabEventRuleTip();
        private TabEvents tabTransEvent = new TabEvents();
        // 抄送Tab
        private TabRuleCC tabRuleCC = new TabRuleCC();
        // 流转Tab
        private TabRuleForward tabRuleForward = new TabRuleForward();
        private TabEventRuleTip tabForwardEventTips = new TabEventRuleTip();
        private TabEvents tabForwardEvent = new TabEvents();
        // 回退Tab
        private TabRuleBack tabRuleBack = new TabRuleBack();
        private TabEventRuleTip tabBackEventTips = new TabEventRuleTip();
        private TabEvents tabBackEvent = new TabEvents();

        //超时
        private TabEventRuleTip tabTimeOutEventTips = new TabEventRuleTip();
        private TabEvents tabTimeOutEvent = new TabEvents();

        //变量
        private TabProperty tabProperty = new TabProperty();


        //////////////////////////////////////////////////////////////////
        // 树节点定义
        //////////////////////////////////////////////////////////////////
        // 常规相关节点
        private TreeViewItem tvItemUserTaskBase = new TreeViewItem();
        /// <summary>
        /// Each tree item exists from construction, so GetDicValidaUI can reference it before
        /// AddControlTvItem gives it a header.
        /// </summary>
        private TreeViewItem tvItemSkip = new TreeViewItem();
        private TreeViewItem tvItemInstances = new TreeViewItem();
        private TreeViewItem tvItemUIandUITemplate = new TreeViewItem();
        private TreeViewItem tvItemRuleApproval = new TreeViewItem();
        // 执行相关节点
        private TreeViewItem tvItemRuleExecution = new TreeViewItem();
        // 转发相关节点
        private TreeViewItem tvItemRuleTrans = new TreeViewItem();
        private TreeViewItem tvItemTransEventTip = new TreeViewItem();
        private TreeViewItem tvItemTransEvent = new TreeViewItem();
        // 抄送相关节点
        private TreeViewItem tvItemRuleCC = new TreeViewItem();
        // 流转相关节点
        private TreeViewItem tvItemRuleForward = new TreeViewItem();
        private TreeViewItem tvItemForwardEventTip = new TreeViewItem();
        private TreeViewItem tvItemForwardEvent = new TreeViewItem();
        // 回退相关节点
        private TreeViewItem tvItemRuleBack = new TreeViewItem();
        private TreeViewItem tvItemBackEventTip = new TreeViewItem();
        private TreeViewItem tvItemBackEvent = new TreeViewItem();

        private TreeViewItem tvItemTimeOut = new TreeViewItem();
        private TreeViewItem tvItemTimeOutEventTip = new TreeViewItem();
        private TreeViewItem tvItemTimeOutEvent = new TreeViewItem();

        private TreeViewItem tvItemProperty = new TreeViewItem();
        // 实体
        private TreeViewItem tvItemSubscriber = new TreeViewItem();


        public FrmApprovalTask(ViewDilalogParam param)
            : base(param)// 需要“继承”基类构造函数
        {
            InitializeComponent();
            // Registers this dialog as the current unit window.
            CurrentWinInfo.CurrentUnitWindow = this;
            // Node data is read only on Loaded, so the tabs stay empty until then.
            this.Loaded += new RoutedEventHandler(DlgPropertyApproval_Loaded);
        }

        private void DlgPropertyApproval_Loaded(object sender, RoutedEventArgs e)
        {
            // Without an ApprovalTask in the node context, the copy, tabs and tree are never set
            // up.
            if (!IsGetNodeFormNodeContext())
            {
                return;
            }

            // Must run before InitPage and AddControlTvItem, since both read tempUnit's members,
            // including the object paths used for validation.
            CloneTools.CloneNode(this.Unit, tempUnit, false, true);

            InitPage();

            // 增加切换列表
            AddControlTvItem();
        }

        //////////////////////////////////////////////////////////////////
        // 私有方法定义
        //////////////////////////////////////////////////////////////////
        private bool IsGetNodeFormNodeContext()
        {
            var isSuccess = false;

            if (NodeContext == null)
            {
                return isSuccess = false;
            }

            // Setting Unit here also retitles the window; a node of another type makes Unit null
            // and the method returns false.
            Unit = NodeContext.Node as ApprovalTask;

            if (Unit == null)
            {
                isSuccess = false;
            }
            else
            {
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// 页数据装载私有方法。
        /// </summary>
        private void InitPage()
        {
            // 常规
            tabUserTask.Unit = tempUnit;
            // Every tab given ErrorsResults gets the same error results object from NodeContext,
            // which AddControlTvItem later maps onto tree items.
            tabUserTask.ErrorsResults = NodeContext.ErrorsResults;

            tabSkip.ReceiveTaskUnit = tempUnit;

            tabInstances.SrcMultiInstance = tempUnit.MultiInstance;

            tabUIandUITemplate.ReceiveUI = tempUnit.UI;
            tabUIandUITemplate.UITemplateType = "UI_Approval";
            tabUIandUITemplate.ErrorsResults = NodeContext.ErrorsResults;
            // 审批
            tabRuleApproval.ReceiveRuleLst = tempUnit.ApprovalRules;
            tabRuleApproval.ErrorsResults = NodeContext.ErrorsResults;
            // 执行
            tabRuleExecution.ReceiveRuleLst = tempUnit.UserRules;
            tabRuleExecution.ErrorsResults = NodeContext.ErrorsResults;
            // 转发
            tabRuleTrans.ReceiveRuleLst = tempUnit.TransRules;
            tabRuleTrans.ErrorsResults = NodeContext.ErrorsResults;
            // The transfer, forward, back and timeout tabs all share tempUnit.Listeners; only the
            // key passed as EventType or EventName ("trans", "advance", "back", "timeout") differs
            // between them.
            tabTransEventTips.EventType = "trans";
            tabTransEventTips.SrcListenerLst = tempUnit.Listeners;
            tabTransEvent.EventName = "trans";
            tabTransEvent.CurrentNode = tempUnit;
            tabTransEvent.SrcListenerLst = tempUnit.Listeners;
            // 抄送
            tabRuleCC.ReceiveRuleLst = tempUnit.CCRules;
            tabRuleCC.ErrorsResults = NodeContext.ErrorsResults;
            // 流转
            tabRuleForward.ReceiveRuleLst = tempUnit.AdvanceRules;
            // Unlike the other tabs, the forward and back rule tabs also receive the original
            // node, alongside rule lists taken from the copy.
            tabRuleForward.CurrentUnit = this.Unit;
            tabRuleForward.ErrorsResults = NodeContext.ErrorsResults;
            tabForwardEventTips.EventType = "advance";
            tabForwardEventTips.SrcListenerLst = tempUnit.Listeners;
            tabForwardEvent.EventName = "advance";
            tabForwardEvent.CurrentNode = tempUnit;
            tabForwardEvent.SrcListenerLst = tempUnit.Listeners;
            // 回退
            tabRuleBack.ReceiveRuleLst = tempUnit.BackRules;
            tabRuleBack.Unit = this.Unit;
            tabRuleBack.ErrorsResults = NodeContext.ErrorsResults;
            tabBackEventTips.EventType = "back";
            tabBackEventTips.SrcListenerLst = tempUnit.Listeners;
            tabBackEvent.EventName = "back";
            tabBackEvent.CurrentNode = tempUnit;
            tabBackEvent.SrcListenerLst = tempUnit.Listeners;

            tabTimeOutEventTips.EventType = "timeout";
            tabTimeOutEventTips.SrcListenerLst = tempUnit.Listeners;
            tabTimeOutEvent.EventName = "timeout";
            tabTimeOutEvent.CurrentNode = tempUnit;
            tabTimeOutEvent.SrcListenerLst = tempUnit.Listeners;


            //变量
            tabProperty.ReceivePropertyList = tempUnit.Properties;
            // Called with the copy's properties and its Process, after the property tab has
            // received the same list.
            EntityAndPropertytransfers.JoinProcessByNodeProperty(tempUnit.Properties, tempUnit.Process);
            tabProperty.ErrorsResults = NodeContext.ErrorsResults;
        }

        /// <summary>
        /// 增加切换列表。
        /// </summary>
        private void AddControlTvItem()
        {
            // Runs before any header is set; it needs only the tree item objects and the path map
            // from GetDicValidaUI.
            ValidationTool.ValidaTvItem(NodeContext.ErrorsResults,GetDicValidaUI());
            /////////////////////////////////////////////////////////////////
            // 构建切换列表
            /////////////////////////////////////////////////////////////////
            List<TreeViewItem> tvItemList = new List<TreeViewItem>();
            // 常规相关节点
            tvItemUserTaskBase.Header = "常规";
            // Tag links each tree item to its tab; the general item owns the form, skip and
            // multi-instance items as children.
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

            tvItemList.Add(tvItemUserTaskBase);
            // 审批相关节点
            tvItemRuleApproval.Header = "审批";
            tvItemRuleApproval.Tag = tabRuleApproval;
            tvItemList.Add(tvItemRuleApproval);
            // 执行相关节点
            tvItemRuleExecution.Header = "执行";
            tvItemRuleExecution.Tag = tabRuleExecution;
            tvItemList.Add(tvItemRuleExecution);
            // 抄送相关节点
            tvItemRuleCC.Header = "抄送";
            tvItemRuleCC.Tag = tabRuleCC;
            tvItemList.Add(tvItemRuleCC);
            // 流转相关节点
            tvItemRuleForward.Header = "流转";
            tvItemRuleForward.Tag = tabRuleForward;
            tvItemForwardEventTip.Header = "提醒";
            tvItemForwardEventTip.Tag = tabForwardEventTips;
            tvItemForwardEvent.Header = "事件";
            tvItemForwardEvent.Tag = tabForwardEvent;
            tvItemRuleForward.Items.Add(tvItemForwardEventTip);
            tvItemRuleForward.Items.Add(tvItemForwardEvent);
            tvItemList.Add(tvItemRuleForward);
            // 回退相关节点
            tvItemRuleBack.Header = "回退";
            tvItemRuleBack.Tag = tabRuleBack;
            tvItemBackEventTip.Header = "提醒";
            tvItemBackEventTip.Tag = tabBackEventTips;
            tvItemBackEvent.Header = "事件";
            tvItemBackEvent.Tag = tabBackEvent;
            tvItemRuleBack.Items.Add(tvItemBackEventTip);
            tvItemRuleBack.Items.Add(tvItemBackEvent);
            tvItemList.Add(tvItemRuleBack);
            // 转发相关节点
            tvItemRuleTrans.Header = "转发";
            tvItemRuleTrans.Tag = tabRuleTrans;
            tvItemTransEventTip.Header = "提醒";
            tvItemTransEventTip.Tag = tabTransEventTips;
            tvItemTransEvent.Header = "事件";
            tvItemTransEvent.Tag = tabTransEvent;
            tvItemRuleTrans.Items.Add(tvItemTransEventTip);
            tvItemRuleTrans.Items.Add(tvItemTransEvent);
            tvItemList.Add(tvItemRuleTrans);
            //超时节点
            tvItemTimeOut.Header = "超时";
            // The timeout parent has no tab of its own and carries the same reminder tab as its
            // first child.
            tvItemTimeOut.Tag = tabTimeOutEventTips;
            tvItemTimeOutEventTip.Header = "提醒";
            tvItemTimeOutEventTip.Tag = tabTimeOutEventTips;
            tvItemTimeOutEvent.Header = "事件";
            tvItemTimeOutEvent.Tag = tabTimeOutEvent;
            tvItemTimeOut.Items.Add(tvItemTimeOutEventTip);
            tvItemTimeOut.Items.Add(tvItemTimeOutEvent);
            tvItemList.Add(tvItemTimeOut);
            //变量

            tvItemProperty.Header = "变量";
            tvItemProperty.Tag = tabProperty;
            tvItemList.Add(tvItemProperty);

            // 设置到控件
            controlTabTree.ContentControl = contentControl;
            controlTabTree.ListTvItem = tvItemList;
        }
        
        

        /// <summary>
        /// 确定按钮的事件实现。
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // A false result from saving the open tab leaves the dialog open and the original node
            // untouched.
            if (!this.controlTabTree.SaveCurrentTab())
            {
                return;
            }

            // These collections are emptied on the original node before NodeHandler.SaveAfter
            // receives it together with the edited copy.
            Unit.Names.Clear();
            Unit.AdvanceRules.Clear();
            Unit.Attributes.Clear();
            Unit.BackRules.Clear();
            Unit.Listeners.Clear();
            Unit.NoticeRules.Clear();
            Unit.Properties.Clear();
            Unit.Entities.Clear();
            Unit.UserRules.Clear();
            Unit.Listeners.Clear();


            NodeHandler.SaveAfter(tempUnit,Unit,this);
        }

        /// <summary>
        /// 取消按钮的事件实现。
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Only reports a false result; nothing from tempUnit is written to Unit here.
            DialogResult = false;
        }


        /// <summary>
        /// Maps object paths of the copy's members to the tree item they belong under, for
        /// ValidationTool to match error results against.
        /// </summary>
        private Dictionary<string, object> GetDicValidaUI()
        {
            // Dictionary.Add throws on a repeated key, so every path built here must be distinct.
            Dictionary<string,object> dicValida = new Dictionary<string, object>();
            // A path is an object path, the separator and a member name, e.g. tempUnit.ObjectPath
            // + separator + "Name" for the task name; UI.Template and MultiInstance must be
            // non-null here.
            string path = tempUnit.UI.Template.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            // The form template value, the multi-instance settings and the name all map to the
            // general item rather than to its child items.
            dicValida.Add(path,tvItemUserTaskBase);
            string pathMul = tempUnit.MultiInstance + ProcessPath.ProcessPathSeparator + "Instances";
            dicValida.Add(pathMul, tvItemUserTaskBase);
            string pathMultiMode = tempUnit.MultiInstance.ObjectPath + ProcessPath.ProcessPathSeparator + "ExecuteMode";
            dicValida.Add(pathMultiMode, tvItemUserTaskBase);

            string pathName = tempUnit.ObjectPath + ProcessPath.ProcessPathSeparator + "Name";
            dicValida.Add(pathName, tvItemUserTaskBase);
            string pathUI = tempUnit.UI.ObjectPath;
            dicValida.Add(pathUI,tvItemUIandUITemplate);
            // Each rule list, the properties and the entities map by the collection's own object
            // path.
            string pathApprove = tempUnit.ApprovalRules.ObjectPath;
            dicValida.Add(pathApprove, tvItemRuleApproval);
            string pathExecutor = tempUnit.UserRules.ObjectPath;
            dicValida.Add(pathExecutor,tvItemRuleExecution);
            string pathCC = tempUnit.CCRules.ObjectPath;
            dicValida.Add(pathCC,tvItemRuleCC);
            string pathTrans = tempUnit.TransRules.ObjectPath;
            dicValida.Add(pathTrans,tvItemRuleTrans);
            string pathForward = tempUnit.AdvanceRules.ObjectPath;
            dicValida.Add(pathForward,tvItemRuleForward);
            string pathBack = tempUnit.BackRules.ObjectPath;
            dicValida.Add(pathBack,tvItemRuleBack);
            string pathProperty = tempUnit.Properties.ObjectPath;
            dicValida.Add(pathProperty,tvItemProperty);
            string pathSubscriber = tempUnit.Entities.ObjectPath;
            dicValida.Add(pathSubscriber,tvItemSubscriber);
            return dicValida;
        }
    }
}
