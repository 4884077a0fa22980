/*
 * Provides a WPF control for editing a list of hotkeys in a DataGrid without touching the caller's
 * list until it is saved. Setting SrcHotkeys fills the tempHotkeys working list through
 * CloneTools.CopyList and binds the grid to it. The add, delete and combo-box handlers change only
 * that working list, and Save passes it back into SrcHotkeys. As each row loads, its operation
 * combo box is filled and selected, and any ErrorsResults entries whose keys match the row's
 * ObjectPath mark its cells. ErrorsResults is read when rows load, so set it before SrcHotkeys for
 * errors to appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 热键操作，可以通过【Delete】键删除当前选中的记录
    /// </summary>
    public partial class ClTipsItemHotKey : UserControl
    {
        /// <summary>
        /// Backing field for SrcHotkeys; this is the caller's list, which only Save writes back to.
        /// </summary>
        List<Hotkey> _hotkeys;
        /// <summary>
        /// Working list that the grid is bound to. It is created in the constructor so the
        /// SrcHotkeys setter can clear it.
        /// </summary>
        List<Hotkey> tempHotkeys;
        List<HotkeyOperationType> HotkeyOperationTypeLst { get; set; }
        public List<Hotkey> SrcHotkeys
        {
            set
            {
                // A null value unbinds the grid but leaves tempHotkeys as it was. Save then does
                // nothing, because SrcHotkeys is null.
                this._hotkeys = value;

                if (value == null) this.dgHotKey.ItemsSource = null;
                else this.InitdgHotKey();
            }
            get
            {
                return this._hotkeys;
            }
        }

        public ProcessValidationResults ErrorsResults { get; set; }

        public ClTipsItemHotKey()
        {
            InitializeComponent();
            this.tempHotkeys = new List<Hotkey>();
            HotkeyOperation op = new HotkeyOperation();
            // The operation list is built once per control, and every row's combo box shares this
            // one instance.
            this.HotkeyOperationTypeLst=op.GetHotkeyOperationLst();
        }

        #region Init(初始化)

        /// <summary>
        /// 初始化界面绑定控件等
        /// </summary>
        private void InitdgHotKey()
        {
            this.tempHotkeys.Clear();
            // Clearing first means that setting SrcHotkeys again replaces the working rows instead
            // of appending to them.
            CloneTools.CopyList<Hotkey>(this.SrcHotkeys, this.tempHotkeys);
            // List<T> raises no change notifications, so the source is cleared and set again to
            // make the grid rebuild its rows. The add and delete handlers use the same pattern.
            this.dgHotKey.ItemsSource = null;
            this.dgHotKey.ItemsSource = this.tempHotkeys;
            this.ValidaUI();
        }

        #endregion

        #region Save(保存)
        /// <summary>
        /// 保存当前记录
        /// </summary>
        public void Save()
        {
            // Saving is skipped unless a source list was given, so rows added without SrcHotkeys
            // are kept only in the grid.
            if (this.tempHotkeys != null && this.SrcHotkeys != null)
            {
                CloneTools.CopyList<Hotkey>(this.tempHotkeys, this.SrcHotkeys);
            }
        }
        #endregion

        #region ValidaUI(界面验证)

        /// <summary>
        /// 界面验证
        /// </summary>
        public void ValidaUI()
        {
            if (this.ErrorsResults != null)
            {
                ValidationResults results = this.ErrorsResults.Results;
                // The validation column stays hidden until AttributeValida finds an error keyed to
                // a whole row, which makes it visible.
                this.dgHotKey.Columns[0].Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Finds the row's validation, name and operation controls and attaches each matching error
        /// message. The isLoadingRow flag chooses whether cells are looked up from e.Row or from
        /// itemData. ErrorsResults must not be null here; dgHotKey_LoadingRow checks it before
        /// calling.
        /// </summary>
        private void AttributeValida(DataGridRowEventArgs e, object itemData, bool isLoadingRow)
        {
            Hotkey hotkey = null;
            TextBox txtValida = null;
            ComboBox cmbBox = null;
            TextBox txtHotkeyName = null;
            FrameworkElement cellValida, cellName, cellValue;

            if (isLoadingRow)
            {
                hotkey = e.Row.DataContext as Hotkey;
                cellValida = this.dgHotKey.Columns[0].GetCellContent(e.Row);
                cellName = this.dgHotKey.Columns[1].GetCellContent(e.Row);
                cellValue = this.dgHotKey.Columns[2].GetCellContent(e.Row);
            }
            else
            {
                hotkey = itemData as Hotkey;
                cellValida = this.dgHotKey.Columns[0].GetCellContent(itemData);
                cellName = this.dgHotKey.Columns[1].GetCellContent(itemData);
                cellValue = this.dgHotKey.Columns[2].GetCellContent(itemData);
            }
            if (this.dgHotKey.Columns[0] != null && cellValida != null)
            {
                txtValida = cellValida.FindName("txtValida") as TextBox;
                // The validation box is painted red whenever its cell exists, whether or not an
                // error matches this row.
                txtValida.Background = new SolidColorBrush(Colors.Red);
            }
            if (this.dgHotKey.Columns[1] != null && cellName != null)
            {
                txtHotkeyName = cellName.FindName("txtName") as TextBox;
            }
            if (this.dgHotKey.Columns[2] != null && cellValue != null)
            {
                cmbBox = cellValue.FindName("cmbHotKeyOperation") as ComboBox;
            }
            // Keys are compared case-insensitively against three paths: the bare ObjectPath marks
            // the row, ObjectPath plus the separator and "Value" marks the operation combo, and
            // ObjectPath plus the separator and "Name" marks the name box. One result can match at
            // most one of these.
            foreach (ValidationResult result in this.ErrorsResults.Results)
            {
                string str = result.ValidationUri.Key;

                if (str.ToLower() == hotkey.ObjectPath.ToLower() && txtValida != null)
                {
                    this.dgHotKey.Columns[0].Visibility = Visibility.Visible;
                    txtValida.SetValidation(result.Message);
                    txtValida.RaiseValidationError();
                    txtValida.Visibility = Visibility.Visible;
                }
                string hotkeyValue = hotkey.ObjectPath.ToLower() + ProcessPath.ProcessPathSeparator + "Value";
                if (str.ToLower() == hotkeyValue.ToLower() && cmbBox != null)
                {
                    cmbBox.SetValidation(result.Message);
                    cmbBox.RaiseValidationError();
                }
                string hotkeyName = hotkey.ObjectPath.ToLower() + ProcessPath.ProcessPathSeparator + "Name";
                if (str.ToLower() == hotkeyName.ToLower() && txtHotkeyName != null)
                {
                    txtHotkeyName.SetValidation(result.Message);
                    txtHotkeyName.RaiseValidationError();
                }
            }
        }
        #endregion

        #region Click And Events

        /// <summary>
        /// 有记录加载，绑定内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgHotKey_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //初始化控件
            this.SetDgAllComboBox(e);

            // Rows still get their combo box filled above even when there are no errors to show.
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null || this.ErrorsResults.Results.Count <= 0 || this.dgHotKey.ItemsSource == null)
            {
                return;
            }
            this.AttributeValida(e, null, true);
        }

        /// <summary>
        /// 绑定状态列表ComboBox
        /// </summary>
        /// <param name="e"></param>
        private void SetDgAllComboBox(DataGridRowEventArgs e)
        {
            // Fills and selects the operation combo box for the row being loaded.
            Hotkey hotkey = e.Row.DataContext as Hotkey;
            if (this.dgHotKey.Columns[2] != null && this.dgHotKey.Columns[2].GetCellContent(e.Row) != null)
            {
                ComboBox cmbOperat = this.dgHotKey.Columns[2].GetCellContent(e.Row).FindName("cmbHotKeyOperation") as ComboBox;
                if (cmbOperat != null)
                {
                    // ItemsSource is set only when empty, so a combo box that is reused for
                    // another row keeps its existing list.
                    if (cmbOperat.ItemsSource == null)
                    {
                        cmbOperat.ItemsSource = this.HotkeyOperationTypeLst;
                        cmbOperat.DisplayMemberPath = "Name";
                    }

                    if (hotkey != null)
                    {
                        // Tag carries the row's Hotkey so that cmbHotKeyOperation_SelectionChanged
                        // knows which item to update.
                        cmbOperat.Tag = hotkey;
                        // If no operation has a matching Value, for example on a newly added
                        // Hotkey, the selection becomes null and the change handler ignores it.
                        cmbOperat.SelectedItem = this.HotkeyOperationTypeLst.FirstOrDefault(p => p.Value == hotkey.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Add热键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddHotKey_Click(object sender, RoutedEventArgs e)
        {
            Hotkey hotKey = new Hotkey();
            this.tempHotkeys.Add(hotKey);
            this.dgHotKey.ItemsSource = null;
            this.dgHotKey.ItemsSource = this.tempHotkeys;
            // Selecting the new row also enables the delete button through
            // dgHotKey_SelectionChanged.
            this.dgHotKey.SelectedItem = hotKey;
        }

        /// <summary>
        /// Delete热键
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private void btnDeleteHotKey_Click(object sender, RoutedEventArgs e)
        {
            Hotkey selectItem = null;
            // The next selection is chosen before removing, preferring the following row and
            // falling back to the previous one. For example, with 3 rows and index 1 selected,
            // forIndex 2 is below the count, so row 2 is chosen. With index 2 selected, forIndex 3
            // fails and backIndex 1 is used.
            int backIndex = this.dgHotKey.SelectedIndex - 1;
            int forIndex = this.dgHotKey.SelectedIndex + 1;
            if (this.tempHotkeys.Count > forIndex)
            {
                selectItem = this.tempHotkeys[forIndex];
            }
            else if (this.tempHotkeys.Count >= backIndex && backIndex >= 0)
            {
                selectItem = this.tempHotkeys[backIndex];
            }
            Hotkey removeItem = this.dgHotKey.SelectedItem as Hotkey;
            // Remove on List<T> returns false without changing the list when the item is absent.
            this.tempHotkeys.Remove(removeItem);
            this.dgHotKey.ItemsSource = null;
            this.dgHotKey.ItemsSource = this.tempHotkeys;
            this.dgHotKey.SelectedItem = selectItem;
        }

        private void dgHotKey_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The delete button is enabled only while at least one row is selected.
            this.btnDeleteHotKey.IsEnabled = this.dgHotKey.SelectedItems.Count > 0;
        }

        /// <summary>
        /// 键盘事件，删除热键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgHotKey_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete) //Delete;删除
            {
                // The sender and event arguments are unused by the delete handler, so passing
                // nulls is enough.
                this.btnDeleteHotKey_Click(null, null);
            }
        }

        /// <summary>
        /// 操作模式：驳回、完成、发送、转发等
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbHotKeyOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            Hotkey hotkey = comboBox.Tag as Hotkey;
            // This handler also runs when SetDgAllComboBox sets SelectedItem, which writes back
            // the value that is already stored.
            HotkeyOperationType  hotkeyOperation = comboBox.SelectedItem as HotkeyOperationType ;

            if (hotkey != null && hotkeyOperation != null)
            {
                // The operation's Value, not its Name, is what the Hotkey stores.
                hotkey.Value = hotkeyOperation.Value;
            }
        }
        #endregion
    }

    /// <summary>
    /// 热键操作类型
    /// </summary>
    public class HotkeyOperationType
    {
        /// <summary>
        /// Display text shown in the combo box through DisplayMemberPath.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Value stored in Hotkey.Value and matched against it when a row loads.
        /// </summary>
        public string Value { get; set; }
    }
    /// <summary>
    /// 热键操作
    /// </summary>
    public class HotkeyOperation
    {
        public List<HotkeyOperationType> HotkeyOperationTypeLst { get; set; }
        public List<HotkeyOperationType> GetHotkeyOperationLst()
        {
            // Each call builds a new list of four operations, stores it in the property and
            // returns that same instance.
            this.HotkeyOperationTypeLst = new List<HotkeyOperationType>();
            HotkeyOperationType backHotkeyType = new HotkeyOperationType() { Name = "退回", Value = "'Back&id=taskid'" };
            this.HotkeyOperationTypeLst.Add(backHotkeyType);
            HotkeyOperationType advanceHotkeyType = new HotkeyOperationType() { Name = "发送", Value = "'Advance&id=taskid'" };
            this.HotkeyOperationTypeLst.Add(advanceHotkeyType);
            HotkeyOperationType finishHotkeyType = new HotkeyOperationType() { Name = "完成", Value = "'Finish&id=taskid'" };
            this.HotkeyOperationTypeLst.Add(finishHotkeyType);
            HotkeyOperationType transHotkeyType = new HotkeyOperationType() { Name = "转发", Value = "'Trans&id=taskid'" };
            this.HotkeyOperationTypeLst.Add(transHotkeyType);
            return this.HotkeyOperationTypeLst;
        }
    }
}
