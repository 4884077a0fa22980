/*
 * Edits the listeners of one node event, named by EventName, that are held in a shared
 * ProcessList<Listener>. On Loaded, listeners whose Action equals EventName are wrapped as
 * ListenerTemp rows for the grid and removed from SrcListenerLst. Save later appends back the rows
 * that have an Action, so between load and save those listeners exist only in TempListenerLst.
 * Each row's combo box picks one of three fixed handler types, which replaces the listener's
 * handlers and opens the handler dialog. Conditions are edited through DlgEasyExpress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Common.Actions;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabEvents : MyTabBasePage
    {

        #region 属性
        private string _eventName;
        public string EventName { get { return _eventName; } set { _eventName = value; } }

        /// <summary>
        /// 引用的数据
        /// </summary>
        public ProcessList<Listener> SrcListenerLst { get; set; }

        /// <summary>
        /// 临时数据集 
        /// </summary>
        public ObservableCollection<ListenerTemp> TempListenerLst { get; set; }

        /// <summary>
        /// 当前节点
        /// </summary>
        public Node CurrentNode { get; set; }

        #endregion

        #region 构造方法

        public TabEvents()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(TabEvents_Loaded);
        }
        #endregion

        #region 初始化

        /// <summary>
        /// Runs on Loaded, so EventName and SrcListenerLst must be set before the control is shown.
        /// Without EventName nothing loads and adding is disabled.
        /// </summary>
        private void TabEvents_Loaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(EventName))
            {
                btnAddEvent.IsEnabled = false;
                return;
            }
            btnAddEvent.IsEnabled = true;
            if (SrcListenerLst != null)
            {
                LoadData();
            }
        }

        private void LoadData()
        {
            // The rows must be read before the matching listeners are removed from the source,
            // because GetDataSource enumerates SrcListenerLst.
            var lst = GetDataSource();
            RemoveSrcListenerLstByType();
            this.dgEnvents.ItemsSource = null;
            this.dgEnvents.ItemsSource = lst;
            this.dgEnvents.SelectedIndex =0;
        }

        private ObservableCollection<ListenerTemp> GetDataSource()
        {
            TempListenerLst = new ObservableCollection<ListenerTemp>();
            ListenerTemp temp;
            foreach (var item in SrcListenerLst)
            {
                if (item.Action == EventName)
                {
                    temp = new ListenerTemp();
                    temp.Listener = item;
                    // Only the first handler counts. A listener with no handler shows no detail
                    // button.
                    IHandler handler = item.Handlers.FirstOrDefault();
                    if (handler != null)
                    {
                        temp.IsDisplayBtnDetail = true;
                    }
                    TempListenerLst.Add(temp);
                }
            }
            return TempListenerLst;
        }

        /// <summary>
        /// Matches are gathered first and removed in a second pass, so SrcListenerLst is not
        /// modified during its own enumeration.
        /// </summary>
        private void RemoveSrcListenerLstByType()
        {
            ProcessList<Listener> removeLst = new ProcessList<Listener>(false);
            foreach (var item in SrcListenerLst)
            {
                if (item.Action == EventName)
                {
                    removeLst.Add(item);
                }
            }
            foreach (var item in removeLst)
            {
                SrcListenerLst.Remove(item);
            }
        }

        #endregion

        #region 事件

        private bool isDgEventLoad = false;

        private void dgEnvents_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            isDgEventLoad = true;
            ListenerTemp model = e.Row.DataContext as ListenerTemp; //行的值存储在此
            if (model != null)
            {
                // Column 1 holds the handler combo box named comHandler.
                ComboBox comb = this.dgEnvents.Columns[1].GetCellContent(e.Row).FindName("comHandler") as ComboBox;
                if (comb != null && model != null)
                {
                    var lst = GetHandler();
                    comb.ItemsSource = null;
                    comb.ItemsSource = lst;
                    comb.DisplayMemberPath = "Name";
                    comb.Tag = model;
                    IHandler handler = model.Listener.Handlers.FirstOrDefault();
                    if (handler != null)
                    {
                        // GetHandler creates fresh instances on every call, so the listener's
                        // handler is matched by type name, not by reference.
                        comb.SelectedItem = lst.Where(p => p.Handler.GetType().Name == handler.GetType().Name).FirstOrDefault();
                    }
                }
            }
            isDgEventLoad = false;
        }

        private void dgEnvents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //删除按钮状态
            this.btnDelEvent.IsEnabled = this.dgEnvents.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Ignores selections made by LoadingRow. A user's choice replaces all of the listener's
        /// handlers with the chosen one and opens its settings dialog.
        /// </summary>
        private void comHandler_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isDgEventLoad) return;

            ComboBox comb = sender as ComboBox;
            if (comb.Tag == null) return;
            var model = comb.Tag as ListenerTemp;
            HandlerTemp handlerTemp = comb.SelectedItem as HandlerTemp;

            if (model != null && handlerTemp != null)
            {
                if (handlerTemp.Handler != null)
                {
                    model.IsDisplayBtnDetail = true;
                }
                else
                {
                    model.IsDisplayBtnDetail = false;
                }
                model.Listener.Handlers.Clear();
                model.Listener.Handlers.Add(handlerTemp.Handler);

                ShowHandlerDlg(model);
            }

        }

        private void btnHandlerDetail_Click(object sender, RoutedEventArgs e)
        {

            ListenerTemp model = dgEnvents.SelectedItem as ListenerTemp;
            if (model != null)
            {
                ShowHandlerDlg(model);
            }
        }

        /// <summary>
        /// Does nothing when the listener has no handler.
        /// </summary>
        private void ShowHandlerDlg(ListenerTemp model)
        {
            IHandler handlerDet = model.Listener.Handlers.FirstOrDefault();
            if (handlerDet == null) return;
            DlgEventTagHandler dlg = new DlgEventTagHandler { SrcIHandler = handlerDet, CurrentNode = CurrentNode };
            dlg.Show();
        }

        /// <summary>
        /// Creates and binds the row collection when the tab loaded without a source list.
        /// </summary>
        private void btnAddEvent_Click(object sender, RoutedEventArgs e)
        {
            if (TempListenerLst == null)
            {
                TempListenerLst = new ObservableCollection<ListenerTemp>();
                this.dgEnvents.ItemsSource = TempListenerLst;
            }
            ListenerTemp temp = new ListenerTemp();
            temp.Listener = new Listener();
            temp.Listener.Action = this.EventName;
            // New listeners are created with When set to "after" and bound to this tab's event.
            temp.Listener.When = "after";
            TempListenerLst.Add(temp);
            this.dgEnvents.SelectedItem = temp;
        }

        private void btnDelEvent_Click(object sender, RoutedEventArgs e)
        {
            var model = this.dgEnvents.SelectedItem as ListenerTemp;
            TempListenerLst.Remove(model);
        }

        /// <summary>
        /// Returns new handler instances on each call, so every row's combo box holds its own
        /// objects.
        /// </summary>
        List<HandlerTemp> GetHandler()
        {
            return new List<HandlerTemp>
                      {
                          new HandlerTemp{Name="服务",Handler=new ServiceHandler()},
                          new HandlerTemp{Name="脚本",Handler=new ScriptHandler()},
                          new HandlerTemp{Name="提醒",Handler=new TipsHandler()}};
        }
        #endregion

        /// <summary>
        /// Appends the rows that have an Action back to SrcListenerLst. This relies on LoadData
        /// having already removed the originals for this event.
        /// </summary>
        public override bool Save()
        {
            if (SrcListenerLst == null || TempListenerLst == null)
                return false;
            foreach (ListenerTemp item in TempListenerLst)
            {
                if (!string.IsNullOrEmpty(item.Listener.Action))
                {
                    SrcListenerLst.Add(item.Listener);
                }
            }
            return true;
        }

        private ListenerTemp modifyValue;
        private void btnModifyValue_Click(object sender, RoutedEventArgs e)
        {
            modifyValue = dgEnvents.SelectedItem as ListenerTemp;
            if (modifyValue == null) return;
            DlgEasyExpress dlg = new DlgEasyExpress();
            dlg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
            dlg.SrcCondition = modifyValue.Listener.Condition;
            dlg.Show();
        }

        /// <summary>
        /// Rebinding refreshes the grid and restores the edited row's selection, but only when a
        /// condition comes back.
        /// </summary>
        void dialg_DoBackCondition(Condition condition)
        {
            if (modifyValue != null && condition != null)
            {
                dgEnvents.ItemsSource = null;
                dgEnvents.ItemsSource = TempListenerLst;
                dgEnvents.SelectedItem = modifyValue;
            }
        }



    }
}
