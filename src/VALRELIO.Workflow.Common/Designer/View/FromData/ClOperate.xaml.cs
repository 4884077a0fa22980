/*
 * Edits a list of Operate items in a grid through a working copy. Assigning SrcOperatelst copies
 * its items into TempOperatelst, which the grid shows. Add and delete change only the copy until
 * Save clears the source and refills it from the copy. Both lists hold the same Operate instances,
 * so edits to an item's names, results or UI take effect on the source objects at once.
 * modifyOperate and conditon carry the selected row and its UI values from a button click to the
 * matching dialog callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// View For Operate
    /// </summary>
    public partial class ClOperate : UserControl
    {
        /// <summary>
        /// Passed to the UI template dialog as d.Conditon and read back in dlgTemplate_OkClicked. A
        /// non-empty Value there wins over the dialog's model.
        /// </summary>
        Condition conditon;
        /// <summary>
        /// The row that was selected when a dialog opened. Callbacks write to it and reselect it
        /// after rebinding.
        /// </summary>
        Operate modifyOperate;
        ObservableCollection<Operate> TempOperatelst;
        ProcessList<Operate> _srcOperatelst;
        public ProcessList<Operate> SrcOperatelst
        {
            // A null value clears the grid but leaves TempOperatelst as it was. Save then does
            // nothing, because it needs a non-null source.
            set
            {
                this._srcOperatelst = value;
                if (this._srcOperatelst != null)
                {
                    this.InitData();
                }
                else
                {
                    this.dgOperate.ItemsSource = null;
                }
            }
            get
            {
                return this._srcOperatelst;
            }
        }
        public ProcessValidationResults ErrorsResults{ get; set; }

        /// <summary>
        /// 功能操作--构造
        /// </summary>
        public ClOperate()
        {
            InitializeComponent();
        }

        #region Init(初始化)
        private void InitData()
        {
            this.TempOperatelst = new ObservableCollection<Operate>();
            foreach (Operate item in this.SrcOperatelst)
            {
                this.TempOperatelst.Add(item);
            }
            // The grid is unbound first so it drops the rows of any earlier list before the new
            // copy is attached. With an empty list, selecting index 0 selects no row.
            this.dgOperate.ItemsSource = null;
            this.dgOperate.ItemsSource = this.TempOperatelst;
            this.dgOperate.SelectedIndex = 0;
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
            }
        }
        #endregion

        #region Click And events
        
        private void dgOperate_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Columns are found by index, so the UI text box must stay in column 5 and the result
            // box in column 6. Each box is tagged with its row so txtUI_TextChanged can reach the
            // row's Operate.
            if (this.dgOperate.Columns[5].GetCellContent(e.Row) != null)
            {
                TextBox txtUI = this.dgOperate.Columns[5].GetCellContent(e.Row).FindName("txtUI") as TextBox;
                if (txtUI != null)
                {
                    txtUI.Tag = e.Row;
                }
            }
            if (this.dgOperate.Columns[6].GetCellContent(e.Row) != null)
            {
                TextBox txtResult = this.dgOperate.Columns[6].GetCellContent(e.Row).FindName("txtResult") as TextBox;
                if (txtResult != null)
                {
                    txtResult.Tag = e.Row;
                }
            }
        }

        private void btnAddOperate_Click(object sender, RoutedEventArgs e)
        {
            DlgOperateSet dlg = new DlgOperateSet();
            dlg.Doback +=new DlgOperateSet.DoCallBack(dlgOperate_Doback);
            dlg.Show(); 
        }

        /// <summary>
        /// Each picked KeyValue becomes a new Operate whose Action takes that pair's Name and
        /// Value. For example, two pairs picked append two rows, and the second becomes selected. A
        /// null or empty list adds nothing.
        /// </summary>
        void dlgOperate_Doback(List<KeyValue> keyValueLst)
        {
            if (keyValueLst != null && keyValueLst.Count > 0)
            {
                foreach (KeyValue item in keyValueLst)
                {
                    Operate operate = new Operate(); ;
                    operate.Action.Name = item.Name;
                    operate.Action.Value = item.Value;
                    this.TempOperatelst.Add(operate);
                }
                if (this.TempOperatelst != null && this.TempOperatelst.Count > 0)
                {
                    this.dgOperate.SelectedItem = this.TempOperatelst.Last();
                }
            }
           
        }

        private void btnDelOperate_Click(object sender, RoutedEventArgs e)
        {
            // The item leaves only the working copy; SrcOperatelst keeps it until Save.
            Operate deleteOperate = this.dgOperate.SelectedItem as Operate;
            if (deleteOperate != null)
            {
                this.TempOperatelst.Remove(deleteOperate);
            }
        }

        private void dgOperate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnDelOperate.IsEnabled = this.dgOperate.SelectedItems.Count > 0;
        }

        /// <summary>
        /// The result dialog gets the row's Results.Values collection itself. dialog_OkClicked only
        /// rebinds, so any change comes from the dialog editing that collection directly.
        /// </summary>
        private void btnResult_Click(object sender, RoutedEventArgs e)
        {
            this.modifyOperate = null;
            this.modifyOperate = this.dgOperate.SelectedItem as Operate;
            if (this.modifyOperate != null)
            {
                DlgLanguageSetDialog d= new DlgLanguageSetDialog();
                d.SrcNameLst = modifyOperate.Results.Values;
                d.OkClicked += new EventHandler(dialog_OkClicked);
                d.Show();
            }
        }

        private void btnUI_Click(object sender, RoutedEventArgs e)
        {
            this.modifyOperate = null;
            this.modifyOperate = this.dgOperate.SelectedItem as Operate;
            // The dialog needs a template type derived from Action.Value, so rows without an
            // action value do not open it.
            if (this.modifyOperate != null && this.modifyOperate.Action != null && !string.IsNullOrEmpty(modifyOperate.Action.Value))
            {
                // conditon starts with the row's current UI name and value.
                this.conditon = new Condition("true");
                this.conditon.Name = this.modifyOperate.UI.Name;
                this.conditon.Value = this.modifyOperate.UI.Value;
                DlgUITemplateSet d = new DlgUITemplateSet();
                d.UITemplateType = this.GetTemplateType(this.modifyOperate.Action.Value);
                d.Conditon = this.conditon ;
                d.OkClicked += new DlgUITemplateSet.OkClickedDelegate(dlgTemplate_OkClicked);
                d.Show();
            }
        }

        /// <summary>
        /// Prefixes "UI_" and upper-cases the first character. For example, "approve" becomes
        /// "UI_Approve". Null or empty input gives null.
        /// </summary>
        private string GetTemplateType(string strSrc)
        {
            string retValue = null;
            if (!string.IsNullOrEmpty(strSrc))
            {
                if (strSrc.Count() >= 1)
                {
                    retValue = "UI_" + strSrc.Substring(0, 1).ToUpper() + strSrc.Substring(1);
                }
            }
            return retValue;
        }

        /// <summary>
        /// Typing sets both UI.Name and UI.Value to the typed text, replacing any template content
        /// held in Value. For example, typing "Form1" makes both "Form1". Text equal to the current
        /// name is skipped, so rebinding does not rewrite it.
        /// </summary>
        private void txtUI_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txtName = sender as TextBox;
            if (txtName != null && txtName.Tag != null)
            {
                DataGridRow row = txtName.Tag as DataGridRow;
                if (row != null)
                {
                    Operate operate = row.DataContext as Operate; 
                    if (operate != null && txtName.Text != operate.UI.Name)
                    {
                        operate.UI.Name = txtName.Text;
                        operate.UI.Value = txtName.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Three cases decide the UI values. A non-empty conditon.Value is used as it stands.
        /// Otherwise the model's Name and Content are used. Otherwise both are cleared. Because
        /// conditon was seeded from the row, the model case is reached only if conditon.Value is
        /// empty at this point.
        /// </summary>
        private void dlgTemplate_OkClicked(Biz.Processes.JsonDataType.TemplateObject.TemplateResult  model)
        {
            if (this.modifyOperate == null) return;

            if (!string.IsNullOrEmpty(this.conditon.Value))
            {
                this.modifyOperate.UI.Name = this.conditon.Name;
                this.modifyOperate.UI.Value = this.conditon.Value;
            }
            else if (model != null)
            {
                this.modifyOperate.UI.Name = model.Name;
                this.modifyOperate.UI.Value = model.Content;
            }
            else
            {
                this.modifyOperate.UI.Name = null;
                this.modifyOperate.UI.Value = null;
            }
            // Rebinding makes the grid redraw the edited row, and reselecting keeps the user on
            // it.
            this.dgOperate.ItemsSource = null;
            this.dgOperate.ItemsSource = this.TempOperatelst;
            this.dgOperate.SelectedItem = this.modifyOperate;
        }

        private void btnName_Click(object sender, RoutedEventArgs e)
        {
            this.modifyOperate = null;
            this.modifyOperate = this.dgOperate.SelectedItem as Operate;
            if (this.modifyOperate != null)
            {
                DlgLanguageSetDialog d = new DlgLanguageSetDialog();
                d.SrcNameLst = modifyOperate.Names.Values;
                d.OkClicked += new EventHandler(dialog_OkClicked);
                d.Show();
            }
        }
        /// <summary>
        /// Shared by the name and result dialogs. Both have already changed the row's collections,
        /// so only a redraw and reselection are needed.
        /// </summary>
        void dialog_OkClicked(object sender, EventArgs e)
        {
            this.dgOperate.ItemsSource = null;
            this.dgOperate.ItemsSource = this.TempOperatelst;
            this.dgOperate.SelectedItem = this.modifyOperate;
        }
        #endregion

        #region Save(保存)
        /// <summary>
        /// 保存当前记录
        /// </summary>
        public void Save()
        {
            // The source is rebuilt in grid order. For example, a source holding A and B, after
            // deleting A and adding C, becomes B and C. Nothing happens until InitData has created
            // the working copy.
            if (this.SrcOperatelst != null && this.TempOperatelst != null)
            {
                this.SrcOperatelst.Clear();
                foreach (Operate item in this.TempOperatelst)
                {
                    this.SrcOperatelst.Add(item);
                }
            }
        }
        #endregion
    }
}
