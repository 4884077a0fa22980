/*
 * A grid editor that lets the user pick which executors from a candidate range are active, and
 * shows validation errors against each row. InitData hands in two shared lists: the active
 * executors and the full range. Setting the range wraps each executor in a TempNamedValue row
 * flagged by whether it is already active. The user edits those rows through the add dialog and
 * delete actions, and nothing is written back until Save rebuilds both lists in place from the
 * rows. When ErrorsResults holds results, each row is checked against them as the grid loads it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Chart;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClExecutors : UserControl
    {
        /// <summary>
        /// Read only in the Loaded handler, so it must be set before the control loads to affect
        /// the title label.
        /// </summary>
        public bool ShowLabelTitle
        {
            get { return _showLabelTitle; }
            set { _showLabelTitle = value; }
        }

        private bool _showLabelTitle;
        /// <summary>
        /// Rows bound to OrgGrid; this is the working copy that Save writes back to the lists.
        /// </summary>
        public ObservableCollection<TempNamedValue> TempData { get; set; }
        /// <summary>
        /// The active-executor list passed to InitData; it must be assigned before ExecutorRange is
        /// set, because FillDataGrid searches it.
        /// </summary>
        ProcessList<Executor> lstExecutor;
        ProcessList<Executor> _lstExecutorRange;
        /// <summary>
        /// Assigning a list rebuilds the grid rows from it, while assigning null only unbinds the
        /// grid and leaves TempData as it was.
        /// </summary>
        public ProcessList<Executor> ExecutorRange
        {
            get { return _lstExecutorRange; }
            set
            {
                _lstExecutorRange = value;
                if (_lstExecutorRange != null)
                {
                    FillDataGrid();
                }
                else
                {
                    OrgGrid.ItemsSource = null;
                }
            }
        }
        /// <summary>
        /// Buffer handed to the add dialog as SrcOrgList; the OK handler appends whatever it holds
        /// when OK is raised.
        /// </summary>
        ProcessList<Executor> transferData;

        public string ValidaPath
        {
            get;
            set;
        }
        /// <summary>
        /// Results matched against row executors while rows load; when it is null or has no
        /// Results, no validation styling is applied.
        /// </summary>
        public ProcessValidationResults ErrorsResults
        {
            get;
            set;
        }
        public ClExecutors()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ClExecutors_Loaded);
            TempData = new ObservableCollection<TempNamedValue>();
            transferData = new ProcessList<Executor>(true);
        }

        void ClExecutors_Loaded(object sender, RoutedEventArgs e)
        {
            labelTitle.Visibility = ShowLabelTitle ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Rows are checked one at a time as the grid realizes them, so a row gets its error
        /// styling when it is created or recycled.
        /// </summary>
        private void OrgGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }

            DataGridValida(e, null, true);
        }

        /// <summary>
        /// Either reads the row from e.Row when loading, or from itemData with e unused. It first
        /// resets the error box in column 0 and the name box in column 2, then re-marks them for
        /// matching results, so stale errors from a recycled row are cleared. Cells whose content
        /// is not realized are skipped.
        /// </summary>
        private void DataGridValida(DataGridRowEventArgs e, object itemData, bool isLoadingRow)
        {
            TempNamedValue tempData = null;
            if (isLoadingRow)
            {
                tempData = e.Row.DataContext as TempNamedValue;
            }
            else
            {
                tempData = itemData as TempNamedValue;
            }
            TextBox txtValidaColumn = null;
            if (OrgGrid.Columns[0] != null)
            {
                DataGridColumn cloValida = OrgGrid.Columns[0];
                FrameworkElement contentValida = null;
                if (isLoadingRow)
                {
                    contentValida = cloValida.GetCellContent(e.Row);
                }
                else
                {
                    contentValida = cloValida.GetCellContent(itemData);
                }
                if ((contentValida != null))
                {
                    // Column 0 is collapsed whenever its cell content is found, and its red box
                    // stays hidden unless a result matches the executor itself.
                    cloValida.Visibility = Visibility.Collapsed;
                    txtValidaColumn = contentValida.FindName("txtValida") as TextBox;
                    txtValidaColumn.ClearValidationError();
                    txtValidaColumn.Background = new SolidColorBrush(Colors.Red);
                    txtValidaColumn.Visibility = Visibility.Collapsed;
                }
            }
            TextBox txtValidaName = null;
            if (OrgGrid.Columns[2] != null)
            {
                DataGridColumn cloValida = OrgGrid.Columns[2];
                FrameworkElement contentValida = null;
                if (isLoadingRow)
                {
                    contentValida = cloValida.GetCellContent(e.Row);
                }
                else
                {
                    contentValida = cloValida.GetCellContent(itemData);
                }
                if ((contentValida != null))
                {
                    txtValidaName = contentValida.FindName("txtName") as TextBox;
                    txtValidaName.ClearValidationError();
                }
            }

            // Path comparisons are case-insensitive. A result keyed on the executor's ObjectPath
            // goes to column 0, and one keyed on that path plus ProcessPath.ProcessPathSeparator
            // plus Name goes to the name box.
            foreach (ValidationResult result in ErrorsResults.Results)
            {
                string path = result.ValidationUri.Key;
                if (path.ToLower() == tempData.Executor.ObjectPath.ToLower())
                {
                    if (txtValidaColumn != null)
                    {
                        txtValidaColumn.SetValidation(result.Message);
                        txtValidaColumn.RaiseValidationError();
                        txtValidaColumn.Visibility = Visibility.Visible;
                    }
                }

                string executorPath = tempData.Executor.ObjectPath.ToLower() + ProcessPath.ProcessPathSeparator + "Name";
                if (path.ToLower() == executorPath.ToLower())
                {
                    if (txtValidaName != null)
                    {
                        txtValidaName.SetValidation(result.Message);
                        txtValidaName.RaiseValidationError();
                    }
                }
            }
        }

        public void ValidaUI()
        {
            if (ErrorsResults != null)
            {
                var wer = ErrorsResults.Results;
            }
        }

        /// <summary>
        /// Rows are rebuilt from scratch. An executor is flagged active when lstExecutor contains
        /// an item with the same Value, so matching is by Value and not by reference.
        /// </summary>
        void FillDataGrid()
        {

            TempData.Clear();
            foreach (Executor item in ExecutorRange)
            {
                TempNamedValue entityDLL = new TempNamedValue();
                entityDLL.isExecutor = false;
                entityDLL.Executor = item;
                var v = lstExecutor.FirstOrDefault(p => p.Value == item.Value);
                if (v != null)
                {
                    entityDLL.isExecutor = true;
                }
                TempData.Add(entityDLL);
            }
            // Clearing ItemsSource first makes the grid rebind even though the same collection
            // instance is assigned again.
            OrgGrid.ItemsSource = null;
            OrgGrid.ItemsSource = TempData;
        }

        public void InitData(ProcessList<Executor> lstExecutor, ProcessList<Executor> lstExecutorRange)
        {
            // The order matters: the ExecutorRange setter calls FillDataGrid, which reads
            // lstExecutor.
            this.lstExecutor = lstExecutor;
            this.ExecutorRange = lstExecutorRange;
        }

        /// <summary>
        /// Both lists are cleared and refilled in place, so callers holding them see the edits. For
        /// example, rows A flagged and B unflagged yield lstExecutor [A] and range [A, B]. Nothing
        /// happens until InitData has supplied both lists.
        /// </summary>
        public void Save()
        {
            if (lstExecutor == null || ExecutorRange == null)
            {
                return;
            }
            lstExecutor.Clear();
            ExecutorRange.Clear();
            foreach (TempNamedValue item in TempData)
            {
                Executor executor = item.Executor;
                if (item.isExecutor)
                {
                    lstExecutor.Add(executor);
                }
                ExecutorRange.Add(executor);
            }
        }
        private void OrgGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                btnDelHandler_Click(null, null);
            }
        }

        #region Grid操作
        private void btnHandler_Click(object sender, RoutedEventArgs e)
        {
            // Emptied before each use so only the executors picked in this dialog session are
            // appended on OK.
            transferData.Clear();
            DlgOrgSetDialog dialog = new DlgOrgSetDialog();
            dialog.SrcOrgList = transferData;
            dialog.OkClicked += new EventHandler(dialog_OkClicked);
            dialog.Show();
        }


        /// <summary>
        /// Every picked executor is added as active and appended to the rows. The last row is then
        /// selected so the new entry is highlighted.
        /// </summary>
        private void dialog_OkClicked(object sender, EventArgs e)
        {
            foreach (Executor item in transferData)
            {
                TempNamedValue tempData = new TempNamedValue();
                tempData.isExecutor = true;
                tempData.Executor = item;
                TempData.Add(tempData);
            }
            OrgGrid.ItemsSource = null;
            OrgGrid.ItemsSource = TempData;
            if (TempData != null && TempData.Count > 0)
            {
                OrgGrid.SelectedItem = TempData.Last();
            }
        }
        /// <summary>
        /// With nothing selected, the user is prompted and nothing changes. Otherwise only the
        /// current SelectedItem is removed from TempData, and the lists themselves change only on
        /// Save.
        /// </summary>
        private void btnDelHandler_Click(object sender, RoutedEventArgs e)
        {
            if (OrgGrid.SelectedItems.Count <= 0)
            {
                AppStatic.DesignerModel.ShowMessage("请选择要删除的记录！", null, false, null, MessageBoxIcon.Waring);
                return;
            }


            // 执行删除
            if (OrgGrid.SelectedItem != null)
            {
                TempData.Remove((TempNamedValue)OrgGrid.SelectedItem);
            }

        }

        private void OrgGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnDelHandler.IsEnabled = OrgGrid.SelectedItems.Count > 0;
        }
        #endregion

        #region 验证
        /// <summary>
        /// Maps the range's ObjectPath to the grid so a validation path can be resolved to this
        /// control. Returns null when no range has been set.
        /// </summary>
        private Dictionary<string, object> GetDicValidaTab()
        {
            if (ExecutorRange == null)
            {
                return null;
            }

            Dictionary<string, object> dicValida = new Dictionary<string, object>();
            string objectPath = ExecutorRange.ObjectPath;
            dicValida.Add(objectPath, this.OrgGrid);

            return dicValida;
        }
        #endregion
    }

    /// <summary>
    /// Grid row wrapper: isExecutor is the editable active flag, and Executor is the wrapped item
    /// written back by Save.
    /// </summary>
    public class TempNamedValue
    {
        public bool isExecutor
        {
            get;
            set;
        }
        public Executor Executor
        {
            get;
            set;
        }
    }
}
