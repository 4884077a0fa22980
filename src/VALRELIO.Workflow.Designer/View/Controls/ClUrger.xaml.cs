/*
 * Keeps a grid of Executor entries in step with a list the caller assigns through ReceiveData. New
 * entries are picked in DlgOrgSetDialog: the add button empties transferData and hands it to the
 * dialog, and on OK every entry in that buffer is appended to ReceiveData. Entries are removed
 * with the delete button or the Delete key, and the selection then moves to a neighbouring row.
 * After every change the grid is rebound by clearing ItemsSource and setting the list again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Runtime.Validation;
using System.Windows.Browser;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClUrger : UserControl
    {
        /// <summary>
        /// 获取取或设置
        /// </summary>
        private ProcessList<Executor> transferData;
        /// <summary>
        /// 获取或设置
        /// </summary>
        private ProcessList<Executor> _dataObject;

        /// <summary>
        /// 接收数据
        /// </summary>
        public ProcessList<Executor> ReceiveData
        {
            get
            {
                return _dataObject;
            }
            set
            {
                // Assigning null empties the grid instead of leaving the old rows on screen.
                _dataObject = value;
                if (_dataObject != null)
                {
                    InitOrgGird();
                }
                else
                {
                    this.OrgGrid.ItemsSource = null;
                }
            }
        }


        /// <summary>
        /// 获取或设置
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ClUrger()
        {
            InitializeComponent();

            // transferData is the buffer shared with the selection dialog: it is emptied before
            // each dialog opens and read back when OK is clicked.
            transferData = new ProcessList<Executor>(true);
        }

        /// <summary>
        /// 初始化组织机构FocusGrid信息
        /// </summary>
        private void InitOrgGird()
        {
            // The source is cleared first so that giving the grid the same list object again makes
            // it rebuild its rows from the current contents.
            OrgGrid.ItemsSource = null;
            OrgGrid.ItemsSource = ReceiveData;
        }


        /// <summary>
        /// 校验数据
        /// </summary>
        public void ValidaData()
        {

        }

        /// <summary>
        /// 选择组织机构中的人员/角色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrgGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Without a selected row the key is ignored, so the delete handler is only reached
                // when there is an item to remove.
                if (OrgGrid.SelectedItem == null)
                {
                    return;
                }

                this.btnDelHandler_Click(null, null);
            }
        }
        /// <summary>
        /// 数据变化后更新单个数据列表
        /// </summary>
        private void btnHandler_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the buffer first means OK only adds what was picked in this dialog, not
            // entries left over from an earlier one.
            transferData.Clear();
            DlgOrgSetDialog dialog = new DlgOrgSetDialog();
            dialog.SrcOrgList = transferData;
            // Each click creates a new dialog and attaches this handler to that dialog only.
            dialog.OkClicked += new EventHandler(dialog_OkClicked);
            dialog.Show();
        }

        /// <summary>
        /// 数据添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dialog_OkClicked(object sender, EventArgs e)
        {
            // Nothing is added when the buffer is empty or no list has been assigned.
            if (transferData.Count <= 0 || ReceiveData == null)
            {
                return;
            }
            foreach (Executor  item in transferData)
            {
                ReceiveData.Add(item);
            }
            OrgGrid.ItemsSource = null;
            OrgGrid.ItemsSource = ReceiveData;

            if (ReceiveData != null && ReceiveData.Count > 0)
            {
                // The last entry taken from the dialog becomes the selected row.
                OrgGrid.SelectedItem = transferData.Last();
            }
        }

        /// <summary>
        /// 删除人员/角色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelHandler_Click(object sender, RoutedEventArgs e)
        {
            //将删除后要选择的项保存起来
            Executor selectRoleExecutor = null;
            // The row to select after removal is chosen before the list changes: the next row if
            // there is one, otherwise the previous one. With three rows and index 2 selected,
            // bindex is 3, which is not below the count of 3, so index 1 is chosen. With a single
            // row neither case applies and nothing is selected afterwards.
            int tindex = this.OrgGrid.SelectedIndex - 1;//当前选择项的上
            int bindex = this.OrgGrid.SelectedIndex + 1;//当前选择项的下
            if (this.ReceiveData.Count > bindex)
                selectRoleExecutor = ReceiveData[bindex];
            else if (this.ReceiveData.Count >= tindex && tindex != -1)
                selectRoleExecutor = ReceiveData[tindex];

            this.ReceiveData.Remove((Executor)(this.OrgGrid.SelectedItem));

            OrgGrid.ItemsSource = null;
            OrgGrid.ItemsSource = ReceiveData;
            
            // Selecting the neighbour found above keeps the user on a nearby row; a null neighbour
            // leaves the grid without a selection.
            this.OrgGrid.SelectedItem = selectRoleExecutor;//重新获得上次选择数据
        }

        /// <summary>
        /// 选择组织架构集的点击时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrgGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The delete button is only enabled while at least one row is selected.
            this.btnDelHandler.IsEnabled = this.OrgGrid.SelectedItems.Count > 0;
        }
    }
}
