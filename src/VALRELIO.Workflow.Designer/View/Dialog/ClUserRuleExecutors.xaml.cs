/*
 * Lets a user mark which executors in a range also act as executors or controllers, and add or
 * remove entries through a grid. InitData hands over three lists; setting ExecutorRange rebuilds
 * TempData, a working copy with one row per range entry and two flags found by matching Value
 * against the other two lists. The grid edits only TempData until Save, which clears the three
 * lists in place and rebuilds them from the rows. New rows come from an organisation dialog
 * through the shared transferData list. Validation results, when present, are shown as row errors
 * as each grid row loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Common.Validators;
using Executor = VALRELIO.Workflow.Process.Common.Executor;
using VALRELIO.Runtime.Validation;


namespace VALRELIO.Workflow.Designer
{
    public partial class ClUserRuleExecutors : UserControl
    {
        /// <summary>
        /// Caller-owned list given to InitData; it is read by FillDataGrid to set flags and is
        /// cleared and refilled by Save.
        /// </summary>
        ProcessList<Executor> lstExecutor;

        /// <summary>
        /// Grid's working copy: edits, additions and deletions change only this collection until
        /// Save copies it back.
        /// </summary>
        public ObservableCollection<TempUserRuleExecutor> TempData { get; set; }

        ProcessList<Executor> lstController;

        /// <summary>
        /// Setting the ExecutorRange property rebuilds the grid; a null value leaves the grid
        /// empty.
        /// </summary>
        ProcessList<Executor> _lstExecutorRange;

        public ProcessList<Executor> ExecutorRange 
        {
            set
            {
                _lstExecutorRange = value;

                // FillDataGrid reads lstExecutor and lstController, so both must already be set
                // before a non-null range is assigned.
                if (_lstExecutorRange != null)
                {
                    FillDataGrid();
                }
                else
                {
                    OrgGrid.ItemsSource = null;
                }
                
            }
            get
            {
                return _lstExecutorRange;
            }
        }

        public string ValidaPath { get; set; }

        public ProcessValidationResults ErrorsResults { get; set; }

        /// <summary>
        /// Exchange list lent to DlgOrgSetDialog; it is cleared before each dialog opens and read
        /// when OK is clicked.
        /// </summary>
        ProcessList<Executor> transferData;

        public ClUserRuleExecutors()
        {
            InitializeComponent();
            TempData = new ObservableCollection<TempUserRuleExecutor>();
            transferData = new ProcessList<Executor>(true);
        }

        #region 验证相关
        /// <summary>
        /// Returns without touching the row when there are no validation results.
        /// </summary>
        private void OrgGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (ErrorsResults == null || ErrorsResults.Results == null)
                return;

            DataGridValida(e, null, true);
        }

        /// <summary>
        /// Clears old errors on the row's validation marker (column 0) and name box (column 3),
        /// then re-applies any result whose key matches this row. In the loading-row case the row
        /// comes from e; otherwise it is looked up from itemData.
        /// </summary>
        private void DataGridValida(DataGridRowEventArgs e,object itemData,bool isLoadingRow)
        {
            TempUserRuleExecutor valData = null;
            TextBox valTextBox = null;
            TextBox nameTextBox = null;
            if (isLoadingRow)
            {
                valData = (e.Row as FrameworkElement).DataContext as TempUserRuleExecutor;
                var cell = OrgGrid.Columns[0].GetCellContent(e.Row);
                if (OrgGrid.Columns[0] != null && cell != null)
                {
                    var obj = cell as FrameworkElement;
                    OrgGrid.Columns[0].Visibility = Visibility.Collapsed;
                    valTextBox = obj.FindName("txtValida") as TextBox;
                    ValidationExtension.ClearValidationError(valTextBox);
                    valTextBox.Background = new SolidColorBrush(Colors.Red);
                    valTextBox.Visibility = Visibility.Collapsed;
                }
                var itemTemp = OrgGrid.Columns[3].GetCellContent(e.Row);
                if (OrgGrid.Columns[3] != null && itemTemp != null)
                {
                    var nameObj = itemTemp as FrameworkElement;
                    
                    nameTextBox = nameObj.FindName("txtName") as TextBox;
                    ValidationExtension.ClearValidationError(nameTextBox);
                }

            }
            else
            {
                valData = itemData as TempUserRuleExecutor;
                var cell = OrgGrid.Columns[0].GetCellContent(itemData);
                if (OrgGrid.Columns[0] != null && cell != null)
                {
                    var obj = cell as FrameworkElement;
                    OrgGrid.Columns[0].Visibility = Visibility.Collapsed;
                    valTextBox = obj.FindName("txtValida") as TextBox;
                    ValidationExtension.ClearValidationError(valTextBox);
                    valTextBox.Background = new SolidColorBrush(Colors.Red);
                    valTextBox.Visibility = Visibility.Collapsed;
                }

                var itemTemp = OrgGrid.Columns[3].GetCellContent(itemData);
                if (OrgGrid.Columns[3] != null && itemTemp != null)
                {
                    var nameObj = itemTemp as FrameworkElement;
                    
                    nameTextBox = nameObj.FindName("txtName") as TextBox;
                    ValidationExtension.ClearValidationError(nameTextBox);
                }

            }


            // Keys are compared case-insensitively: a key equal to the executor's ObjectPath shows
            // the red marker, and one equal to ObjectPath + ProcessPathSeparator + "Name" flags
            // the name box. For example, with path "a/b" and separator "/", the key "A/B/Name"
            // matches the name box.
            foreach (ValidationResult item in ErrorsResults.Results)
            {
                string errKey = item.ValidationUri.Key;
                if (errKey.ToLower() == valData.Executor.ObjectPath.ToLower() && valTextBox != null)
                {
                    ValidationExtension.SetValidation(valTextBox, item.Message);
                    ValidationExtension.RaiseValidationError(valTextBox);
                    valTextBox.Visibility = Visibility.Visible;
                }

                string valName = valData.Executor.ObjectPath.ToLower() + ProcessPath.ProcessPathSeparator + "Name";
                if (errKey.ToLower() == valName.ToLower() && nameTextBox != null)
                {
                    ValidationExtension.SetValidation(nameTextBox, item.Message);
                    ValidationExtension.RaiseValidationError(nameTextBox);
                }
            }

        }

        /// <summary>
        /// 只为其它没有使用拦截模式Dialog界面添加
        /// </summary>
        public void ValidaUI()
        {
            if (ErrorsResults == null)
                return ;

            var items  = ErrorsResults.Results;
        }
        #endregion

        /// <summary>
        /// Builds one row per range entry. A row's flags are set when an executor with the same
        /// Value appears in lstExecutor or lstController, so if the range holds X and Y and only X
        /// has a match in lstController, only X's row gets isController true.
        /// </summary>
        private void FillDataGrid()
        {
            TempData.Clear();

            TempUserRuleExecutor item;
            Executor vExecutor, vController;
            foreach (Executor executor in ExecutorRange)
            {
                item = new TempUserRuleExecutor { isExecutor = false, isController = false, Executor = executor };

                vExecutor = lstExecutor.FirstOrDefault(p => p.Value == executor.Value);
                if (vExecutor != null)
                {
                    item.isExecutor = true;
                }

                vController = lstController.FirstOrDefault(p => p.Value == executor.Value);
                if (vController != null)
                {
                    item.isController = true;
                }

                TempData.Add(item);
            }

            // Setting ItemsSource to null first makes the grid rebind fully, not keep the old
            // binding.
            OrgGrid.ItemsSource = null;
            OrgGrid.ItemsSource = TempData;
        }

        /// <summary>
        /// 界面初始化，作简单的initialize
        /// </summary>
        public void InitData(ProcessList<Executor> lstExecutor, ProcessList<Executor> lstController, ProcessList<Executor> lstExecutorRange)
        {
            // The two lists are assigned before ExecutorRange because the ExecutorRange setter
            // calls FillDataGrid, which reads them.
            this.lstExecutor = lstExecutor;
            this.lstController = lstController;
            ExecutorRange = lstExecutorRange;
        }

        public void Save()
        {
            // If any of the three lists is missing, nothing is written back.
            if (lstExecutor == null || lstController == null || ExecutorRange == null)
                return;

            // The lists are cleared and refilled in place, so the caller's references see the
            // result in TempData row order. Every row goes into ExecutorRange, and a row goes into
            // each flag list only when its flag is set.
            lstExecutor.Clear();
            lstController.Clear();
            ExecutorRange.Clear();

            foreach (var item in TempData)
            {
                
                var executor = item.Executor;

                if (item.isExecutor)
                {
                    lstExecutor.Add(executor);
                }

                if (item.isController)
                {
                    lstController.Add(executor);
                }

                ExecutorRange.Add(executor);
            }
        }


        private void OrgGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // The Delete key uses the same path as the delete button, with null arguments.
                btnDelHandler_Click(null, null);
            }
        }

        #region 按钮事件
        private void btnHandler_Click(object sender, RoutedEventArgs e)
        {
            // Clears transferData so that, when OK is clicked, only executors picked in this
            // dialog session are added.
            transferData.Clear();
            DlgOrgSetDialog dialog = new DlgOrgSetDialog();
            dialog.SrcOrgList = transferData;
            dialog.OkClicked += new EventHandler(dialog_OkClicked);
            dialog.Show();


        }

        void dialog_OkClicked(object sender, EventArgs e)
        {
            TempUserRuleExecutor item;
            // Each picked executor becomes a new row flagged as executor and not as controller.
            // The newest row is then selected.
            foreach (Executor executor in transferData)
            {
                item = new TempUserRuleExecutor { isExecutor = true, isController = false, Executor = executor };

                TempData.Add(item);
            }

            OrgGrid.ItemsSource = null;
            OrgGrid.ItemsSource = TempData;

            if (TempData != null && TempData.Count > 0)
            {
                OrgGrid.SelectedItem = TempData.Last();
            }

        }

        private void btnDelHandler_Click(object sender, RoutedEventArgs e)
        {
            // Shows a message and stops when no row is selected.
            if (OrgGrid.SelectedItems.Count <= 0)
            {
                AppStatic.DesignerModel.ShowMessage("请选择要删除的记录！", null);
                return;
            }

            // Only SelectedItem is removed, so with several rows selected one row is deleted per
            // call.
            if (OrgGrid.SelectedItem != null)
                TempData.Remove(OrgGrid.SelectedItem as TempUserRuleExecutor);
        }

        private void OrgGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The delete button is enabled only while at least one row is selected.
            this.btnDelHandler.IsEnabled = OrgGrid.SelectedItems.Count > 0;
        }


        #endregion


        #region 验证
        /// <summary>
        /// Maps the range's ObjectPath to the grid control, or returns null when there is no range.
        /// </summary>
        private Dictionary<string, object> GetDicValidaTab()
        {
            if (ExecutorRange == null)
                return null;

            Dictionary<string, object> dic = new Dictionary<string, object>();
            string path = ExecutorRange.ObjectPath;
            dic.Add(path, OrgGrid);
            return dic;
        }
        #endregion
    }


    /// <summary>
    /// One grid row: the executor plus the two flags that Save turns into membership of lstExecutor
    /// and lstController.
    /// </summary>
    public class TempUserRuleExecutor
    {
        public bool isExecutor { get; set; }

        public bool isController { get; set; }

        public Executor Executor { get; set; }
    }
}
