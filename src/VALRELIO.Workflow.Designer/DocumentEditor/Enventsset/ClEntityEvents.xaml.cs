/*
 * A grid editor for the event listeners of one Entity: each row pairs a business component event
 * with a response operation and can open dialogs for its condition and parameters. Assigning
 * SrcEntity drives the flow: LoadData builds the operation choices, copies the available events
 * into EntityEventsLst, and binds the entity's Listeners to dgEnvents. As each row loads, its
 * combo boxes get their choices and are tagged with the row's listener, and the selection handlers
 * write Action and Operation back to that listener. IsProcessEntity must be set before SrcEntity,
 * because the operation choices are built during that assignment. An operation's Data is filled
 * with default parameters only while it is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Linq;
using VALRELIO.Workflow.Designer.Command;
using VALRELIO.Workflow.Designer.Configuration;
using VALRELIO.Workflow.Designer.Operation.Process;
using VALRELIO.Workflow.Designer.UIElements;
using VALRELIO.Workflow.Biz.Processes.JsonDataType;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Process;
using System.Windows.Browser;
using VALRELIO.Workflow.Designer.View;
using VALRELIO.Workflow.Process.Operations;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Designer.Operation;


namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 实体所属事件设置(启动、终止流程时不用绑定事件)
    /// </summary>
    public partial class ClEntityEvents : UserControl
    {
        /// <summary>
        /// Backing field for SrcEntity; every assignment through the property reloads the grid.
        /// </summary>
        private Entity _srcEntity;
        /// <summary>
        /// Holds the most recently opened condition dialog; its callback rebinds the grid with the
        /// current selection kept.
        /// </summary>
        DlgEasyExpress DlgEasyExpress;
        /// <summary>
        /// 实体事件[输入、输出实体(事件、方法)集合]
        /// </summary>
        public List<SimpleEntity> EntityEventsLst { get; set; }
        /// <summary>
        /// 判断是否为流程属性,如果为流程属性将不可以修改，不可以新增事件
        /// </summary>
        public bool IsProcessEntity { get; set; }
        AppStaticWebRequest webRequest;

        /// <summary>
        /// 需要设置的实体
        /// </summary>
        public Entity SrcEntity
        {
            get { return _srcEntity; }
            // A null entity leaves the grid unbound and the add button disabled; a non-null one
            // triggers a full reload.
            set
            {
                _srcEntity = value;
                // Enabled up front; AllEventsList disables it again when there are no events to
                // choose from.
                btnAddEvent.IsEnabled = true;
                // Unbinding first keeps the previous entity's listeners from staying visible,
                // including when the new value is null.
                this.dgEnvents.ItemsSource = null;
                if (_srcEntity != null)
                {
                    LoadData();
                }
                else
                {
                    btnAddEvent.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// 操作类型
        /// </summary>
        List<OperationComboBox> operationLst;

        /// <summary>
        /// Bindings in the markup resolve against this control's own properties because the control
        /// is its own DataContext.
        /// </summary>
        public  ClEntityEvents()
        {
            InitializeComponent();
            this.DataContext = this;
        }
        /// <summary>
        /// 加载实体事件
        /// </summary>
        private void LoadData( )
        {
            // operationLst must exist before the grid is bound, because dgEnvents_LoadingRow hands
            // it to each operation combo.
            InitData();
            // The result may be null or empty; AllEventsList handles both cases.
            List<SimpleEntity> lst = AppStatic.TryGetBizComponentEvents();
            AllEventsList(lst);
        }
        /// <summary>
        /// Rebuilt on every load, so a change to IsProcessEntity takes effect the next time
        /// SrcEntity is assigned. A process entity gets start and abort; any other entity gets
        /// advance, back, script and abort.
        /// </summary>
        void InitData()
        {
            //获取操作
            operationLst = new List<OperationComboBox>();
            // Blank placeholder at index 0 with Value "0"; OperationChangeed maps it to no
            // operation, and a SelectedIndex of 0 disables the parameter button.
            operationLst.Add(new OperationComboBox
            {
                Name = "  ",
                Value = "0"
            });
            if (IsProcessEntity)
            {
                operationLst.Add(new OperationComboBox
                {
                    Name = "启动流程",
                    Value = "StartOperation"
                });
                operationLst.Add(new OperationComboBox
                {
                    Name = "中止流程",
                    Value = "AbortOperation"
                });
            }
            else
            {
                operationLst.Add(new OperationComboBox
                {
                    Name = "流转",
                    Value = "AdvanceOperation"
                });
                operationLst.Add(new OperationComboBox
                {
                    Name = "回退",
                    Value = "BackOperation"
                });
                operationLst.Add(new OperationComboBox
                {
                    Name = "脚本",
                    Value = "ScriptOperation"
                });
                operationLst.Add(new OperationComboBox
                {
                    Name = "中止流程",
                    Value = "AbortOperation"
                });
            }
        }
        /// <summary>
        /// 全部实体(输入、输出实体(事件、方法))集合
        /// </summary>
        private void AllEventsList(List<SimpleEntity> list)
        {
            // Replaced on each load. On null or empty input it stays empty and the method returns
            // before InitdgEvents, so the entity's listeners are not bound.
            EntityEventsLst = new List<SimpleEntity>();
            if (list == null || list.Count <= 0)
            {
                btnAddEvent.IsEnabled = false;
                return;
            }
            btnAddEvent.IsEnabled = true;
            foreach (SimpleEntity ent in list)
            {
                // The alias is written to a copy, so the source entries keep their own Alias;
                // Arguments is shared by reference.
                SimpleEntity simp = new SimpleEntity();
                simp.Name = ent.Name;
                simp.Arguments = ent.Arguments;
                if (string.IsNullOrEmpty(ent.Alias))
                {
                    // Display text is always "label(Name)". For example, Name "Saved" with no
                    // alias gives "Saved(Saved)", and alias "保存" gives "保存(Saved)".
                    simp.Alias = ent.Name + "(" + ent.Name + ")";
                }
                else
                {
                    simp.Alias = ent.Alias + "(" + ent.Name + ")";
                }
                EntityEventsLst.Add(simp);
            }

            // Passing null selects the first row.
            InitdgEvents(null);
        }
        /// <summary>
        /// 绑定实体事件
        /// </summary>
        private void InitdgEvents(EntityListener selItem)
        {
            // Setting the source to null and back forces the grid to regenerate its rows for the
            // same list instance, which reruns dgEnvents_LoadingRow and re-tags every combo box.
            this.dgEnvents.ItemsSource = null;
            this.dgEnvents.ItemsSource = SrcEntity.Listeners;

            if (selItem != null)
            {
                dgEnvents.SelectedItem = selItem;
            }
            else
            {
                dgEnvents.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// 新增事件
        /// </summary>
        private void btnAddEvent_Click(object sender, RoutedEventArgs e)
        {
            // The new listener starts with no Action and no Operation, and the user fills both
            // through the row's combo boxes.
            EntityListener ent = new EntityListener();
            SrcEntity.Listeners.Add(ent);
            this.dgEnvents.ItemsSource = null;
            this.dgEnvents.ItemsSource = SrcEntity.Listeners;
            //选中新增项
            dgEnvents.SelectedItem = ent;
        }
        /// <summary>
        /// 删除实体事件
        /// </summary>
        private void btnDelEvent_Click(object sender, RoutedEventArgs e)
        {
            // Picks the row to select after removal, using indices taken before Remove. Take three
            // listeners: deleting index 1 selects Listeners[2], and deleting index 2 selects
            // Listeners[1]. Deleting the only listener finds no neighbour, so InitdgEvents falls
            // back to index 0.
            EntityListener nextEntityListener = null;
            int nextIndex = dgEnvents.SelectedIndex - 1;
            int lastIndex = dgEnvents.SelectedIndex + 1;
            if (SrcEntity.Listeners.Count > lastIndex)
            {
                nextEntityListener = SrcEntity.Listeners[lastIndex];
            }
            else if (SrcEntity.Listeners.Count >= nextIndex && nextIndex != -1)
            {
                nextEntityListener = SrcEntity.Listeners[nextIndex];
            }
            var selEntityListener = dgEnvents.SelectedItem as EntityListener;
            SrcEntity.Listeners.Remove(selEntityListener);
            InitdgEvents(nextEntityListener);
        }
        private void dgEnvents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deletion is possible only while a row is selected.
            btnDelEvent.IsEnabled = dgEnvents.SelectedItems.Count > 0 ? true : false;
        }
        /// <summary>
        /// 选择事件对应的operation
        /// </summary>
        private void comOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Tag is assigned in SetDgAllComboBox; a combo not yet tagged is ignored.
            var comOperation = sender as ComboBox;
            var selComOperation = comOperation.SelectedItem as OperationComboBox;
            var selEntityListener = comOperation.Tag as EntityListener;
            if(selEntityListener == null)
            {
                return;
            }
            Button btnModifyParams = null;
            if (dgEnvents.SelectedItem != null)
            {
                // Column 3 holds the parameter button. The button updated here is the one in the
                // grid's currently selected row.
                if (dgEnvents.Columns[3].GetCellContent(dgEnvents.SelectedItem) != null)
                {
                    btnModifyParams = dgEnvents.Columns[3].GetCellContent(dgEnvents.SelectedItem).FindName("btnModifyParams") as Button;
                    if (btnModifyParams != null)
                    {
                        if (comOperation.SelectedIndex > 0)
                        {
                            btnModifyParams.IsEnabled = true;
                        }
                        else
                        {
                            btnModifyParams.IsEnabled = false;
                        }
                    }
                }
            }
            // SelectedItem is null when the selection is cleared, and then the listener is left
            // unchanged.
            if (selComOperation != null)
            {
                OperationChangeed(selComOperation, selEntityListener);
            }
        }
        /// <summary>
        /// 事件操作发生改变之后，将其对应参数清空，操作值改成要对应
        /// </summary>
        /// <param name="selComOperation">操作值</param>
        /// <param name="selEntityListener">事件集合选中项</param>
        private void OperationChangeed(OperationComboBox selComOperation,EntityListener selEntityListener)
        {
            // Keeps the listener's existing operation instance when it already has the chosen
            // type, so its Data survives. For example, re-selecting "流转" on a listener that holds
            // an AdvanceOperation keeps that object, while picking "回退" replaces it with a new
            // BackOperation and drops the old Data. The same-type case also occurs when
            // SelectOperation sets the combo during row loading.
            AbortOperation abort = null;
            if (selEntityListener.Operation is AbortOperation)
            {
                abort = (AbortOperation)selEntityListener.Operation;
            }
            AdvanceOperation advance = null;
            if (selEntityListener.Operation is AdvanceOperation)
            {
                advance = (AdvanceOperation)selEntityListener.Operation;
            }
            BackOperation back = null;
            if (selEntityListener.Operation is BackOperation)
            {
                back = (BackOperation)selEntityListener.Operation;
            }
            StartOperation start = null;
            if (selEntityListener.Operation is StartOperation)
            {
                start = (StartOperation)selEntityListener.Operation;
            }
            ScriptOperation script = null;
            if (selEntityListener.Operation is ScriptOperation)
            {
                script = (ScriptOperation)selEntityListener.Operation;
            }

            // The placeholder removes the operation entirely.
            if (selComOperation.Value == "0")
            {
                selEntityListener.Operation = null;
            }
            else if (selComOperation.Value == "AbortOperation")
            {
                selEntityListener.Operation = abort == null ? new AbortOperation() : abort;
            }
            else if (selComOperation.Value == "AdvanceOperation")
            {
                selEntityListener.Operation = advance == null ? new AdvanceOperation() : advance;
            }
            else if (selComOperation.Value == "BackOperation")
            {
                selEntityListener.Operation = back == null ? new BackOperation() : back;
            }
            else if (selComOperation.Value == "StartOperation")
            {
                selEntityListener.Operation = start == null ? new StartOperation() : start;
            }
            else if (selComOperation.Value == "ScriptOperation")
            {
                selEntityListener.Operation = script == null ? new ScriptOperation() : script;
            }
            //事件对应操作的输入参数
            EnventOperationParmInit(selEntityListener.Operation);
        }
        /// <summary>
        /// 选择事件
        /// </summary>
        private void comEventName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the event does not reset Data that is already set, because
            // EnventOperationParmInit only fills empty Data.
            var comEventName = sender as ComboBox;
            var selCom = comEventName.SelectedItem as SimpleEntity;
            var selEntityListener = comEventName.Tag as EntityListener;
            if (selCom != null && selEntityListener != null)
            {
                //所选择的事件名称
                selEntityListener.Action = selCom.Name;

                //构造输入参数值的默认值
                EnventOperationParmInit(selEntityListener.Operation);
            }
        }
        /// <summary>
        /// 修改条件
        /// </summary>
        private void btnModifyCondition_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is its row's listener.
            var selEntityListener = ((FrameworkElement)sender).DataContext as EntityListener;
            if (selEntityListener == null)
            {
                return;
            }
            // Selected first, because the dialog callback reads the grid selection to restore it
            // after rebinding.
            dgEnvents.SelectedItem = selEntityListener;
            List<TreeNode> list;
            // list is null when the listener has no Action or its Action matches no entry in
            // EntityEventsLst.
            AddTreeNode(selEntityListener,out list);
            DlgEasyExpress = new DlgEasyExpress();
            // A fresh dialog and handler are created for each click.
            DlgEasyExpress.DoBackCondition += new DlgEasyExpress.DoThingCallBack(DlgEasyExpress_DoBackCondition);
            DlgEasyExpress.SrcCondition = selEntityListener.Condition;
            DlgEasyExpress.SrctreeNodeEntityEventsLst = list;
            DlgEasyExpress.IsEntityEvent = true;
            DlgEasyExpress.Show();
        }
        /// <summary>
        /// The returned condition is not read here; the grid is rebound so the row reflects the
        /// edit, and the same listener stays selected.
        /// </summary>
        private void DlgEasyExpress_DoBackCondition(Condition condition)
        {
            var selEntityListener = dgEnvents.SelectedItem as EntityListener;
            InitdgEvents(selEntityListener);
        }
        /// <summary>
        /// Builds a single root node for the listener's event, with one child for each argument.
        /// The output is null when there is no Action or no matching event.
        /// </summary>
        private void AddTreeNode(EntityListener modifyEvent, out List<TreeNode> treeNodeLst)
        {
            treeNodeLst = null;
            if (modifyEvent == null || string.IsNullOrEmpty(modifyEvent.Action))
            {
                return;
            }
            //获取事件名字，re
            SimpleEntity re = EntityEventsLst.FirstOrDefault(p => p.Name == modifyEvent.Action);
            if (re != null)
            {
                treeNodeLst = new List<TreeNode>();
                TreeNode firstTreeNode = new TreeNode();
                // re.Alias already has the "label(Name)" form applied in AllEventsList.
                firstTreeNode.AliasNAME = re.Alias;
                firstTreeNode.FullValueData = re.Name;
                firstTreeNode.ValueData = re.Name;
                // Uses the same predicate as re, so it is non-null here.
                SimpleEntity sal = EntityEventsLst.Where(item => item.Name == modifyEvent.Action).FirstOrDefault();
                if (sal.Arguments != null)
                {
                    foreach (SimpleEntity simpleEntity in sal.Arguments)
                    {
                        TreeNode item = new TreeNode();
                        // Argument labels follow the same "label(Name)" rule as the event list.
                        item.AliasNAME = string.IsNullOrEmpty(simpleEntity.Alias) ? simpleEntity.Name + "(" + simpleEntity.Name + ")" : simpleEntity.Alias + "(" + simpleEntity.Name + ")";
                        item.FullValueData = simpleEntity.Name;
                        item.ValueData = simpleEntity.Name;
                        firstTreeNode.TreeNodeLst.Add(item);
                    }
                }
                treeNodeLst.Add(firstTreeNode);
            }
        }
        /// <summary>
        /// 修改参数设置[仅上下文节点]
        /// </summary>
        private void btnModifyParams_Click(object sender, RoutedEventArgs e)
        {
            // The row must be selected before EnventOperationParmInit runs, because that method
            // finds the listener through the grid selection rather than its argument.
            var selevent = ((FrameworkElement)sender).DataContext as EntityListener;
            if (selevent == null)
            {
                return;
            }
            dgEnvents.SelectedItem = selevent;
            EnventOperationParmInit(selevent.Operation);
            DlgEntityEventsOperationParm dlg = new DlgEntityEventsOperationParm();
            //增加左侧树集合
            List<TreeNode> treenodelst;
             AddTreeNode(selevent, out treenodelst);
            dlg.treeNodeLst = treenodelst;
            // The dialog receives the listener's operation object itself, after its Data has been
            // defaulted.
            dlg.SrcOperation = selevent.Operation;
             dlg.Show();
        }

        #region//////////////////////////////////初始化操作参数////////////////
        /// <summary>
        /// 构造事件的响应操作条目的参数,默认值(构造最大允许的参数集合，字段映射为空)[仅上下文节点]
        /// </summary>
        private void EnventOperationParmInit(ProcessOperation selOperation)
        {
            // The argument is only checked for null; the listener, its Action and its Operation
            // are all taken from dgEnvents.SelectedItem, so callers must select the row first.
            // Nothing is written when the Action matches no known event or when Data already holds
            // a value, which preserves parameters the user has edited.
            if (selOperation == null)
            {
                return;
            }
            var selEntityListener = dgEnvents.SelectedItem as EntityListener;
            //EntityEventsLst为实体事件[输入、输出实体(事件、方法)集合]
            SimpleEntity smp = EntityEventsLst.FirstOrDefault(p => p.Name == selEntityListener.Action);
            if (smp == null || selEntityListener.Operation == null)
            {
                return;
            }
            if (selEntityListener.Operation != null && string.IsNullOrEmpty(selEntityListener.Operation.Data))
            {
                //根据JSON字段格式构造对应字符串
                string parmStr = EntityInit.GetEntityEnventOperationParm(SrcEntity.Ref, smp);
                // The default string is built from the entity's Ref and the chosen event,
                // including its Arguments.
                selEntityListener.Operation.Data = parmStr;
            }
        }
        #endregion/////////////////////////////////初始化操作参数////////////////
        #region//////////Datagrid加载或者刷新行之前设置ComBox绑定内容///////
        /// <summary>
        /// Runs for each row the grid creates, including after each unbind and rebind in
        /// InitdgEvents.
        /// </summary>
        private void dgEnvents_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            IsDisplayModifyParams(e);
            SetDgAllComboBox(e);
        }
        /// <summary>
        /// 是否展示参数设置按钮
        /// </summary>
        /// <param name="e"></param>
        void IsDisplayModifyParams(DataGridRowEventArgs e)
        {
            var entityListener = e.Row.DataContext as EntityListener;
            if (entityListener == null)
            {
                return;
            }
            // Column layout relied on: column 0 holds the event combo, column 2 the operation
            // combo and column 3 the parameter button.
            Button btnModifyParams = dgEnvents.Columns[3].GetCellContent(e.Row).FindName("btnModifyParams") as Button;
            if (btnModifyParams == null)
            {
                return;
            }
            // Parameters can be edited only when an operation exists.
            if (entityListener.Operation == null)
            {
                btnModifyParams.IsEnabled = false;
            }
            else
            {
                btnModifyParams.IsEnabled = true;
            }
        }
        /// <summary>
        /// Choices are assigned only when a combo has none yet, and the row's current values are
        /// then shown.
        /// </summary>
        void SetDgAllComboBox(DataGridRowEventArgs e)
        {
            var entityListener = e.Row.DataContext as EntityListener;
            if (dgEnvents.Columns[0] != null)
            {
                if (dgEnvents.Columns[0].GetCellContent(e.Row) != null)
                {
                    var comEventName = dgEnvents.Columns[0].GetCellContent(e.Row).FindName("comEventName") as ComboBox;
                    if (comEventName != null)
                    {
                        if (comEventName.ItemsSource == null)
                        {
                            comEventName.ItemsSource = EntityEventsLst;
                            comEventName.DisplayMemberPath = "Alias";
                        }
                        if (entityListener != null)
                        {
                            // The Tag must be set before SelectedItem, because that assignment
                            // raises the SelectionChanged handlers, which return early without a
                            // tagged listener.
                            comEventName.Tag = entityListener;
                            // Stays unselected when Action is empty or names an event missing from
                            // EntityEventsLst.
                            comEventName.SelectedItem = EntityEventsLst.FirstOrDefault(p => p.Name == entityListener.Action);
                        }
                    }
                }
            }
            if (dgEnvents.Columns[2] != null)
            {
                if (dgEnvents.Columns[2].GetCellContent(e.Row) != null)
                {
                    var comOperation = dgEnvents.Columns[2].GetCellContent(e.Row).FindName("comOperation") as ComboBox;
                    if (comOperation != null)
                    {
                        if (comOperation.ItemsSource == null)
                        {
                            comOperation.ItemsSource = operationLst;
                            comOperation.DisplayMemberPath = "Name";
                        }
                        if (entityListener != null)
                        {
                            comOperation.Tag = entityListener;
                            SelectOperation(entityListener, comOperation);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps the operation's runtime type to its entry in operationLst. If that type is not
        /// offered for this kind of entity, for example a StartOperation on a non-process entity,
        /// FirstOrDefault returns null. When Operation is null no branch runs and the combo's
        /// selection is left as it was.
        /// </summary>
        void SelectOperation(EntityListener entityListener, ComboBox comOperation)
        {
            AbortOperation abort = null;
            if (entityListener.Operation is AbortOperation)
            {
                abort = (AbortOperation)entityListener.Operation;
            }
            AdvanceOperation advance = null;
            if (entityListener.Operation is AdvanceOperation)
            {
                advance = (AdvanceOperation)entityListener.Operation;
            }
            BackOperation back = null;
            if (entityListener.Operation is BackOperation)
            {
                back = (BackOperation)entityListener.Operation;
            }
            StartOperation start = null;
            if (entityListener.Operation is StartOperation)
            {
                start = (StartOperation)entityListener.Operation;
            }
            ScriptOperation script = null;
            if (entityListener.Operation is ScriptOperation)
            {
                script = (ScriptOperation)entityListener.Operation;
            }
            if (abort != null)
            {
                comOperation.SelectedItem = operationLst.FirstOrDefault(p => p.Value == "AbortOperation");
            }
            else if (advance != null)
            {
                comOperation.SelectedItem = operationLst.FirstOrDefault(p => p.Value == "AdvanceOperation");
            }
            else if (back != null)
            {
                comOperation.SelectedItem = operationLst.FirstOrDefault(p => p.Value == "BackOperation");
            }
            else if (start != null)
            {
                comOperation.SelectedItem = operationLst.FirstOrDefault(p => p.Value == "StartOperation");
            }
            else if (script != null)
            {
                comOperation.SelectedItem = operationLst.FirstOrDefault(p => p.Value == "ScriptOperation");
            }
        }
        #endregion
    }

    /// <summary>
    /// 获取事件操作选择下拉类
    /// </summary>
    public class OperationComboBox
    {
        /// <summary>
        /// Name is the displayed label; Value is the key matched in OperationChangeed and
        /// SelectOperation.
        /// </summary>
        public string Name { get; set; }
        public string Value { get; set; }
        public OperationComboBox()
        {

        }
    }

}
