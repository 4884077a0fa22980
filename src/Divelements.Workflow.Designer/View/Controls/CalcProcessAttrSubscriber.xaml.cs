/*
 * Edits the subscribers that belong to the current module (AppStatic.ModuleFullCode) inside a
 * shared ProcessList<Subscriber>. Assigning SrcSubscribers fills EventsLst once from AppStatic's
 * business-component events, then copies the module's subscribers into TempSubscriber rows bound
 * to the dgEnvents grid. Each row's combo box picks an event, which sets the subscriber's Action
 * and regenerates its operation data. Buttons add rows whose operation depends on OperationType,
 * delete rows, and open dialogs for the condition and the operation parameters. Edits stay in
 * TempSubscriberLst until Save rewrites SrcSubscribers, keeping other modules' subscribers and
 * adding only rows that have an Action.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Operations;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Validators;
namespace VALRELIO.Workflow.Designer
{
    public partial class ClSubscriber : UserControl
    {

        #region 属性
        /// <summary>
        /// Selects the operation class created by the add button, and LoadData refuses to load
        /// while it is empty, so it must be set before SrcSubscribers.
        /// </summary>
        public string OperationType { get; set; }
        private ProcessList<Subscriber> _srcSubscribers;
        /// <summary>
        /// Assigning a list loads it into the grid at once; assigning null disables adding and
        /// clears the grid.
        /// </summary>
        public ProcessList<Subscriber> SrcSubscribers
        {
            get { return _srcSubscribers; }
            set
            {
              _srcSubscribers = value;
                if (_srcSubscribers != null)
                {
                    LoadData();
                }
                else if (_srcSubscribers == null)
                {
                    btnAddEvent.IsEnabled = false;
                    this.dgEnvents.ItemsSource = null;
                }
            }
        }
        /// <summary>
        /// Working copy shown in the grid. The same instance is cleared and refilled rather than
        /// replaced, so the grid binding, the add and delete buttons and Save all act on one
        /// collection.
        /// </summary>
        private ObservableCollection<TempSubscriber> TempSubscriberLst = new ObservableCollection<TempSubscriber>();
        /// <summary>
        /// 出错信息集
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }
        /// <summary>
        /// Event choices for every row's combo box, with Alias formatted as "Alias(Name)".
        /// </summary>
        private List<SimpleEntity> EventsLst = new List<SimpleEntity>();
        #endregion

        #region 构造方法

        public ClSubscriber()
        {
            InitializeComponent();
        }

        #endregion

        #region 初始化

        private void LoadData()
        {
            // Without a module code or an operation type there is nothing to bind, so the grid is
            // left as it was and adding is disabled.
            if (string.IsNullOrEmpty(AppStatic.ModuleFullCode) || string.IsNullOrEmpty(OperationType))
            {
                btnAddEvent.IsEnabled = false;
                return;
            }
            btnAddEvent.IsEnabled = true;

            SetSubscriberEvents();
            InitData();
        }

        /// <summary>
        /// Guards against filling EventsLst twice when SrcSubscribers is assigned again. It is set
        /// before the null check, so a failed first fetch is not retried.
        /// </summary>
        private bool bSetSubscriberEvents = false;
        private void SetSubscriberEvents()
        {
            if (bSetSubscriberEvents)
                return;
            bSetSubscriberEvents = true;

            var lst = AppStatic.TryGetBizComponentEvents();
            if (lst == null || string.IsNullOrEmpty(AppStatic.ModuleFullCode))
            {
                btnAddEvent.IsEnabled = false;
                return;
            }
            btnAddEvent.IsEnabled = true;
            SimpleEntity temp;
            foreach (var item in lst)
            {
                temp = new SimpleEntity();
                temp.Name = item.Name;
                temp.Arguments = item.Arguments;
                // Label example: Name "Saved" with Alias "Send" gives "Send(Saved)"; with no alias
                // it gives "Saved(Saved)".
                if (string.IsNullOrEmpty(item.Alias))
                {
                    temp.Alias = item.Name + "(" + item.Name + ")";
                }
                else
                {
                    temp.Alias = item.Alias + "(" + item.Name + ")";
                }
                EventsLst.Add(temp);
            }
        }

        public void InitData()
        {
            // Clearing ItemsSource first forces the grid to rebind even when the same collection
            // instance comes back.
            this.dgEnvents.ItemsSource = null;

            this.dgEnvents.ItemsSource = GetDataSource();
            this.dgEnvents.SelectedIndex = 0;
        }

        /// <summary>
        /// Keeps only subscribers whose Ref equals the current module code and exposes each one's
        /// Action as the row's EventName. The detail button is shown only when an operation is
        /// already attached.
        /// </summary>
        ObservableCollection<TempSubscriber> GetDataSource()
        {
            TempSubscriberLst.Clear();
            TempSubscriber temp;
            foreach (var obj in SrcSubscribers)
            {
                if (obj.Ref == AppStatic.ModuleFullCode)
                {
                    temp = new TempSubscriber();
                    temp.Subscriber = obj;
                    temp.EventName = obj.Action;
                    if (obj.Operation != null)
                    {
                        temp.IsDisplayBtnDetail = true;
                    }
                    TempSubscriberLst.Add(temp);
                }
            }
            return TempSubscriberLst;
        }

        #endregion

        #region 事件
        private string GetOperationNameByOperation(ProcessOperation operation)
        {
            if (operation == null)
            {
                return null;
            }
            return operation.Name;
        }

        /// <summary>
        /// A new row is tied to the current module. Its Action stays empty until an event is
        /// chosen, and Save drops rows with no Action.
        /// </summary>
        private void btnAddEvent_Click(object sender, RoutedEventArgs e)
        {
            var temp = new TempSubscriber();
            temp.Subscriber = new Subscriber();
            temp.Subscriber.Ref = AppStatic.ModuleFullCode;
            // Fallback for an OperationType that matches none of the cases below. For example,
            // "abort" yields an AbortOperation, while any unlisted value keeps this
            // StartOperation.
            ProcessOperation operationObj = new StartOperation();
            switch (OperationType)
            {
                case "start":
                    operationObj = new StartOperation();
                    break;
                case "abort":
                    operationObj = new AbortOperation();
                    break;
                case "dell":
                    operationObj = new DeleteOperation();
                    break;
                case "play":
                    operationObj = new PlayOperation();
                    break;
                case "refresh":
                    operationObj = new RefreshOperation();
                    break;
                default:
                    break;
            }

            temp.Subscriber.Operation = operationObj;
            TempSubscriberLst.Add(temp);
            // Selecting the new row enables the delete button through dgEnvents_SelectionChanged.
            this.dgEnvents.SelectedItem = temp;
        }

        private void btnDelEvent_Click(object sender, RoutedEventArgs e)
        {
            var model = this.dgEnvents.SelectedItem as TempSubscriber;
            if (model != null)
            {
                TempSubscriberLst.Remove(model);
            }
        }

        /// <summary>
        /// True while LoadingRow sets a combo's selection in code, so comEventName_SelectionChanged
        /// ignores that change and does not regenerate the row's operation data.
        /// </summary>
        private bool isDgEventLoad = false;

        private void dgEnvents_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            isDgEventLoad = true;
            TempSubscriber model = e.Row.DataContext as TempSubscriber; //行的值存储在此
            ComboBox comb = null;
            // GetCellContent can return null when the cell has not been created yet, in which case
            // the combo is left unset.
            if (this.dgEnvents.Columns[0] != null
                          && this.dgEnvents.Columns[0].GetCellContent(e.Row) != null)
            {
                comb = this.dgEnvents.Columns[0].GetCellContent(e.Row).FindName("comEventName") as ComboBox;
                if (comb != null && model != null)
                {
                    comb.ItemsSource = EventsLst;
                    comb.DisplayMemberPath = "Alias";
                    // The row model travels in Tag so the selection handler knows which subscriber
                    // to update.
                    comb.Tag = model;
                    // Matches on the event Name; an event missing from EventsLst leaves the
                    // selection null.
                    comb.SelectedItem = EventsLst.Where(p => p.Name == model.EventName).FirstOrDefault();
                }
            }
            isDgEventLoad = false;
            //如果没有数据，则默认选中第一项
            if (comb != null && comb.SelectedItem == null)
            {
                comb.SelectedIndex = 0;
                comEventName_SelectionChanged(null, null);
            }
        }

        private void dgEnvents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnDelEvent.IsEnabled = this.dgEnvents.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Writes the chosen event name to both the row's EventName and the subscriber's Action,
        /// then rebuilds Operation.Data from the module code and that event. Picking another event
        /// therefore replaces any parameters edited before.
        /// </summary>
        private void comEventName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isDgEventLoad) return;

            ComboBox comb = sender as ComboBox;
            if (comb == null || comb.Tag == null)
                return;

            var model = comb.Tag as TempSubscriber;
            SimpleEntity simpleEntity = comb.SelectedItem as SimpleEntity;
            if (model != null && simpleEntity != null)
            {
                model.EventName = simpleEntity.Name;
                model.Subscriber.Action = simpleEntity.Name;
                model.IsDisplayBtnDetail = true;
            }
            InitOperationData(model);
        }


        /// <summary>
        /// 修改条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModifyCondition_Click(object sender, RoutedEventArgs e)
        {
            // Kept in a field so the dialog callback can reselect the same row after rebinding.
            SeltempSubscriber = dgEnvents.SelectedItem as TempSubscriber;
            if (this.SeltempSubscriber == null) return;

            List<TreeNode> treeNodeLst;

            // Gives the condition dialog a tree made of the selected event and its arguments; the
            // list is null when the event is unknown.
            AddTreeNode(this.SeltempSubscriber.EventName, out treeNodeLst);
            DlgEasyExpress dlg = new DlgEasyExpress();
            dlg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(DlgEasyExpress_DoBackCondition);
            dlg.SrcCondition = this.SeltempSubscriber.Subscriber.Condition;
            dlg.SrctreeNodeEntityEventsLst = treeNodeLst;
            dlg.IsEntityEvent = true;
            dlg.Show();
        }


        /// <summary>
        /// The condition argument is not read here. Rebinding the grid refreshes the displayed
        /// rows, and the saved row is reselected.
        /// </summary>
        void DlgEasyExpress_DoBackCondition(Condition condition)
        {
            this.dgEnvents.ItemsSource = null;
            this.dgEnvents.ItemsSource = this.TempSubscriberLst;
            this.dgEnvents.SelectedItem = SeltempSubscriber;
        }

        private TempSubscriber SeltempSubscriber;
        /// <summary>
        /// Empty operation data is filled with defaults for the row's event before the parameter
        /// dialog opens.
        /// </summary>
        private void ShowHandlerDlg(TempSubscriber model)
        {
            if (model.Subscriber != null && model.Subscriber.Operation != null
                && string.IsNullOrEmpty(model.Subscriber.Operation.Data))
            {
                InitOperationData(model);
            }

            DlgEntityEventsOperationParm dlg = new DlgEntityEventsOperationParm();
            List<TreeNode> treeNodeLst;
            AddTreeNode(model.EventName, out treeNodeLst);
            dlg.treeNodeLst = treeNodeLst;
            dlg.SrcOperation = model.Subscriber.Operation;
            dlg.Show();
        }

        private void InitOperationData(TempSubscriber model)
        {
            if (model.Subscriber != null && model.Subscriber.Operation != null)
            {
                var t = EventsLst.Where(p => p.Name == model.EventName).FirstOrDefault();
                model.Subscriber.Operation.Data = VALRELIO.Workflow.Designer.EntityInit.GetEntityEnventOperationParm(AppStatic.ModuleFullCode, t);
            }
        }

        /// <summary>
        /// Builds one root node for the event, with one child per argument, each labelled
        /// "Alias(Name)" in the same format as EventsLst. The out list is null for an empty name or
        /// an event not in EventsLst.
        /// </summary>
        private void AddTreeNode(string eventName, out List<TreeNode> treeNodeLst)
        {
            treeNodeLst = null;
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }
            var entity = EventsLst.Where(p => p.Name == eventName).FirstOrDefault();
            if (entity != null)
            {
                treeNodeLst = new List<TreeNode>();
                TreeNode treeNode = new TreeNode();
                treeNode.AliasNAME = entity.Alias;
                treeNode.FullValueData = entity.Name;
                treeNode.ValueData = entity.Name;
                var sourceEntity = EventsLst.Where(item => item.Name == eventName).FirstOrDefault();
                if (sourceEntity.Arguments != null)
                {
                    foreach (var dataObj in sourceEntity.Arguments)
                    {
                        TreeNode temp = new TreeNode();
                        temp.AliasNAME = string.IsNullOrEmpty(dataObj.Alias) ? dataObj.Name + "(" + dataObj.Name + ")" : dataObj.Alias + "(" + dataObj.Name + ")";
                        temp.FullValueData = dataObj.Name;
                        temp.ValueData = dataObj.Name;
                        treeNode.TreeNodeLst.Add(temp);
                    }
                }

                treeNodeLst.Add(treeNode);
            }
        }

        private void btnModifyParams_Click(object sender, RoutedEventArgs e)
        {
            SeltempSubscriber = dgEnvents.SelectedItem as TempSubscriber;
            if (SeltempSubscriber != null)
            {
                ShowHandlerDlg(SeltempSubscriber);
            }
        }
        #endregion
        #region 保存
        /// <summary>
        /// Returns false when nothing was loaded. Otherwise it rewrites SrcSubscribers in place:
        /// first the subscribers of other modules, then the edited rows. For example, with source
        /// [A(ref X), B(ref M)], module M and rows [B' with Action "x", C with no Action], the
        /// result is [A, B'].
        /// </summary>
        public bool Save()
        {
            if (SrcSubscribers == null || TempSubscriberLst == null)
                return false;
            var others = new List<Subscriber>();
            foreach (var obj in SrcSubscribers)
            {
                if (obj.Ref != AppStatic.ModuleFullCode)
                    others.Add(obj);
            }
            SrcSubscribers.Clear();
            foreach (var obj in others)
            {
                SrcSubscribers.Add(obj);
            }
            foreach (var temp in TempSubscriberLst)
            {
                if (!string.IsNullOrEmpty(temp.Subscriber.Action))
                {
                    SrcSubscribers.Add(temp.Subscriber);

                }
            }
            return true;

        }
        #endregion
    }
}
