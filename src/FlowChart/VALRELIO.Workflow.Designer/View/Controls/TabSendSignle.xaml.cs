/*
 * Edits the name and parameter list of one signal inside a tab page. On load it copies the
 * signal's parameters into an observable list, binds that list to the gdParam grid and shows the
 * name in txtSignal. The add, delete and expression-dialog actions then change only this list.
 * Supplied validation results are shown on the name box and, row by row, on the grid's indicator
 * and value-name cells. Save writes the name and the list back into the signal, so ReceiveSignal
 * must be set before the control loads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Events;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabSendSignle : MyTabBasePage
    {
        private Signal _srcSingnal;
        public Signal ReceiveSignal
        {
            get { return _srcSingnal; }
            set
            {
                _srcSingnal = value;
            }
        }

        /// <summary>
        /// Results are matched by key against each parameter's ObjectPath and the signal name path;
        /// when this or its Results is null, both validation passes return without marking
        /// anything.
        /// </summary>
        public VALRELIO.Workflow.Process.Validators.ProcessValidationResults ErrorsResults { get; set; }
        /// <summary>
        /// 缓存参数，以免datagrid绑定在原始值上进行修改，使得操作不可控
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<SignalParameter> TempParameters { get; set; }

        public TabSendSignle()
        {
            InitializeComponent();
            // Data is read in Loaded, so ReceiveSignal and ErrorsResults can be assigned after
            // construction but before the control is shown.
            this.Loaded += ControlSendSignle_Loaded;
        }

        private void ControlSendSignle_Loaded(object sender, RoutedEventArgs e)
        {
            if (ReceiveSignal != null)
            {
                // A new list holding the same parameter objects: adding or removing rows changes
                // only this list, while the signal's own Parameters list is rewritten later by
                // Save.
                TempParameters = new System.Collections.ObjectModel.ObservableCollection<SignalParameter>();
                ReceiveSignal.Parameters.ForEach(p =>
                {
                    TempParameters.Add(p);
                });
                InitData();
            }
            ValidaUI();
        }

        #region 校验
        private void gdParam_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (ErrorsResults == null || ErrorsResults.Results == null) return;
            // GetCellContent returns null for rows the grid has not generated yet, so each row is
            // also checked here as it is realized.
            gdParamValida(e, null, true);
        }

        /// <summary>
        /// Clears and then reapplies errors for one row. The row comes from e during row loading,
        /// or from itemData (with e null) when called from ValidaUI. Column 0 must hold the
        /// txtValida indicator and column 1 the txtValueName box.
        /// </summary>
        private void gdParamValida(DataGridRowEventArgs e, object itemData, bool isLoadingRow)
        {
            SignalParameter dataModel = null;
            TextBox loadingRow_txtVerifies = null;
            TextBox loadingRow_txtValueName = null;

            FrameworkElement itemDataCell;
            FrameworkElement rowCell;
            if (isLoadingRow)
            {
                dataModel = e.Row.DataContext as SignalParameter;
                rowCell = gdParam.Columns[0].GetCellContent(e.Row);
                itemDataCell = gdParam.Columns[1].GetCellContent(e.Row);
            }
            else
            {
                dataModel = itemData as SignalParameter;
                rowCell = gdParam.Columns[0].GetCellContent(itemData);
                itemDataCell = gdParam.Columns[1].GetCellContent(itemData);

            }
            if (gdParam.Columns[0] != null && rowCell != null)
            {
                loadingRow_txtVerifies = rowCell.FindName("txtValida") as TextBox;

                // Resetting first means a row that no longer matches any result ends up hidden and
                // unmarked.
                ValidationExtension.ClearValidationError(loadingRow_txtVerifies);
                loadingRow_txtVerifies.Background = new SolidColorBrush(Colors.Red);
                loadingRow_txtVerifies.Visibility = Visibility.Collapsed;
            }
            if (gdParam.Columns[1] != null && itemDataCell != null)
            {
                loadingRow_txtValueName = itemDataCell.FindName("txtValueName") as TextBox;
                ValidationExtension.ClearValidationError(loadingRow_txtValueName);
            }


            // Two key forms are matched case-insensitively. For a parameter with ObjectPath P, a
            // result keyed P lights the indicator and makes column 0 visible, and a result keyed
            // P, separator, ValueName marks the value-name box.
            foreach (var errorsResult in ErrorsResults.Results)
            {
                var key = errorsResult.ValidationUri.Key;
                if (key.ToLower() == dataModel.ObjectPath.ToLower() && loadingRow_txtVerifies != null)
                {
                    gdParam.Columns[0].Visibility = Visibility.Visible;
                    ValidationExtension.SetValidation(loadingRow_txtVerifies, errorsResult.Message);
                    ValidationExtension.RaiseValidationError(loadingRow_txtVerifies);
                    loadingRow_txtVerifies.Visibility = Visibility.Visible;

                }
                string key2 = dataModel.ObjectPath.ToLower() + VALRELIO.Workflow.Common.Validators.ProcessPath.ProcessPathSeparator + "ValueName";
                if (key.ToLower() == key2.ToLower() && loadingRow_txtValueName != null)
                {
                    ValidationExtension.SetValidation(loadingRow_txtValueName, errorsResult.Message);
                    ValidationExtension.RaiseValidationError(loadingRow_txtValueName);
                }
            }
        }
        /// <summary>
        /// 验证界面
        /// </summary>
        public void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null) return;

            // The signal name box is marked through the path-to-control map from GetDicValidaUI
            // before the rows are walked.
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());

            if (gdParam.ItemsSource == null) return;
            // Items whose cells are not generated yet get no marking here and are handled in
            // gdParam_LoadingRow.
            foreach (object obj in gdParam.ItemsSource)
            {
                gdParamValida(null, obj, false);
            }
        }
        #endregion
        /// <summary>
        /// 初始化界面数据
        /// </summary>
        private void InitData()
        {
            txtSignal.Text = ReceiveSignal.Name == null ? "" : ReceiveSignal.Name;
            gdParam.ItemsSource = null;
            gdParam.ItemsSource = TempParameters;
        }

        #region 事件


        private void gdParam_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnDelParam.IsEnabled = gdParam.SelectedItems.Count > 0;
        }

        private void btnAddParam_Click(object sender, RoutedEventArgs e)
        {
            // ItemsSource is the TempParameters list set in InitData, so the new empty row appears
            // through the collection's change notification and reaches the signal only through
            // Save.
            var newParam = new SignalParameter
            {
                ValueName = "",
                Value = ""
            };
            (gdParam.ItemsSource as System.Collections.ObjectModel.ObservableCollection<SignalParameter>).Add(newParam);
        }

        private void btnDelParam_Click(object sender, RoutedEventArgs e)
        {
            var selectedUserRule = gdParam.SelectedItem as SignalParameter;
            if (selectedUserRule != null)
            {
                TempParameters.Remove(selectedUserRule);
            }
        }

        private void btnModifyValueData_Click(object sender, RoutedEventArgs e)
        {
            var selectedUserRule = gdParam.SelectedItem as SignalParameter;
            if (selectedUserRule == null) return;
            var dialog = new DlgExpressionDialog();
            dialog.ExpressValue = selectedUserRule.Value;
            // The chosen expression comes back through DoBackValue, and dialog_DoBackValue writes
            // it into the grid's selected row.
            dialog.DoBackValue += dialog_DoBackValue;
            dialog.Show();
        }
        void dialog_DoBackValue(string value)
        {
            var selectedUserRule = gdParam.SelectedItem as SignalParameter;
            selectedUserRule.Value = value;
            // Rebinding makes the grid rebuild its rows so the new Value is displayed.
            gdParam.ItemsSource = null;
            gdParam.ItemsSource = TempParameters;
        }
        #endregion



        /// <summary>
        /// Returns false only when there is no signal. The same text becomes both Value and Name.
        /// Parameters is emptied and refilled from TempParameters in display order; if
        /// TempParameters was never built, the list is left empty and true is still returned.
        /// </summary>
        public override bool Save()
        {
            if (ReceiveSignal == null) return false;

            ReceiveSignal.Value = txtSignal.Text;
            ReceiveSignal.Name = txtSignal.Text;
            ReceiveSignal.Parameters.Clear();
            if (TempParameters == null) return true;
            foreach (SignalParameter parabean in TempParameters)
            {
                ReceiveSignal.Parameters.Add(parabean);
            }
            return true;
        }

        private Dictionary<string, object> GetDicValidaUI()
        {
            // Maps the path of the signal's Name property to txtSignal so ValidationTool can mark
            // it; returns null without a signal.
            if (ReceiveSignal == null) return null;
            Dictionary<string, object> dic = new Dictionary<string, object>();

            string key2 = ReceiveSignal.ObjectPath + VALRELIO.Workflow.Common.Validators.ProcessPath.ProcessPathSeparator + "Name";
            dic.Add(key2, this.txtSignal);

            return dic;
        }
    }
}
