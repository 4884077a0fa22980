/*
 * Edits a list of workflow attributes in a DataGrid as one tab of the designer. On the first
 * Loaded event the attributes from ReceiveData are copied into an observable working list, and
 * that list is bound to the grid. Add, delete and value edits act on the working list, and Save
 * copies it back into ReceiveData. As each row loads, its language combo gets the shared language
 * list, and its Tag points back to the row's attribute so a selection writes Lang. Validation
 * results in ErrorsResults are shown on a row by comparing each result key, ignoring case, with
 * the attribute's ObjectPath and with that path plus the separator and "Value" or "Name".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VALRELIO.Workflow.Process.Common;
using System.Globalization;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Designer.View.UIAuxiliary;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.AccessModel;
using Divelements.SandRibbon;
using VALRELIO.Workflow.Common;
using Attribute = VALRELIO.Workflow.Process.Common.Attribute;


namespace VALRELIO.Workflow.Designer
{
    public partial class TabAttribute : MyTabBasePage
    {
        /// <summary>
        /// Working copy bound to the grid; it stays null until the first Loaded with non-null
        /// ReceiveData, which the add button and Save both check.
        /// </summary>
        private ObservableCollection<Attribute> tempAttributeList;
        /// <summary>
        /// Shared by every row's language combo; an attribute's Lang is matched against Code.
        /// </summary>
        private List<Language> languageList = null;
        public TabAttribute()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(ControlGridAttribute_Loaded);
            #region 语言选择comboBox加载语言
            languageList = new List<Language>();
            languageList.Add(new Language() { Code = "zh-CN", Name = "简体中文", Image = "/VALRELIO.Workflow.Designer;component/images/dialogImages/flag_zh-cn.png" });
            languageList.Add(new Language() { Code = "zh-TW", Name = "繁體中文", Image = "/VALRELIO.Workflow.Designer;component/images/dialogImages/flag_zh-tw.png" });
            languageList.Add(new Language() { Code = "en", Name = "English", Image = "/VALRELIO.Workflow.Designer;component/images/dialogImages/flag_en-us.png" });
            #endregion
        }
        #region 属性字段
        /// <summary>
        /// Supplied before Loaded; Save replaces its contents with the working list.
        /// </summary>
        private ProcessList<Attribute> _receiveData = null;
        public ProcessList<Attribute> ReceiveData
        {
            get { return _receiveData; }
            set { _receiveData = value; }
        } 
        /// <summary>
        /// 控件绑定的验证数据
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; } 
        #endregion

        #region 控件初始化事件
        /// <summary>
        /// 行初始化时更新combobox的语言选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dgAttribute_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Runs before the validation guard so combos are filled even when there are no
            // results.
            SetDgAllComboBox(e);
            #region 验证机制事件
            // AttributeValida walks ErrorsResults.Results without its own check, so this guard
            // must come first.
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }
            AttributeValida(e, null, true);
            #endregion
        }

        private void SetDgAllComboBox(DataGridRowEventArgs e)
        {
            var nTatribute = (((FrameworkElement)e.Row).DataContext as Attribute);
            #region 语言选择comboBox加载语言
            // Column 3 holds the language template containing the combo named comLang.
            if (dgAttribute.Columns[3] != null && dgAttribute.Columns[3].GetCellContent(e.Row) != null)
            {
                ComboBox comLang = dgAttribute.Columns[3].GetCellContent(e.Row).FindName("comLang") as ComboBox;
                if (comLang != null)
                {
                    // The item list is only assigned once, so a combo that already has one keeps
                    // it.
                    if (comLang.ItemsSource == null)
                    {
                        comLang.ItemsSource = languageList;
                        comLang.DisplayMemberPath = "Name";
                    }
                    if (nTatribute != null)
                    {
                        // comLang_SelectionChanged reads this Tag to find which attribute to
                        // update.
                        comLang.Tag = nTatribute;
                        // A Lang matching no Code, such as en-US against the code en, leaves the
                        // combo with no selection.
                        comLang.SelectedItem = languageList.FirstOrDefault((p) => { return p.Code == nTatribute.Lang; });
                    }
                }
            } 
            #endregion
        }

        /// <summary>
        /// With isLoadingRow true the cells come from e.Row; otherwise they are looked up from
        /// itemData, and a null cell makes that column be skipped.
        /// </summary>
        private void AttributeValida(DataGridRowEventArgs e, object itemData, bool isLoadingRow)
        {
            Attribute validaAttribute = null;
            TextBox txtValidaObjectPath = null;
            TextBox txtValidaValue = null;
            TextBox txtValidaName = null;
            FrameworkElement frsObjectPath, frsName, frsValue;
            #region 判断数据来源
            if (isLoadingRow)
            {
                validaAttribute = (((FrameworkElement)e.Row).DataContext as Attribute);
                #region 获取行中每列的ui对象
                frsObjectPath = dgAttribute.Columns[0].GetCellContent(e.Row);
                frsName = dgAttribute.Columns[1].GetCellContent(e.Row);
                frsValue = dgAttribute.Columns[2].GetCellContent(e.Row);
                #endregion
            }
            else
            {
                validaAttribute = itemData as Attribute;
                #region 获取行中每列的ui对象
                frsObjectPath = dgAttribute.Columns[0].GetCellContent(itemData);
                frsName = dgAttribute.Columns[1].GetCellContent(itemData);
                frsValue = dgAttribute.Columns[2].GetCellContent(itemData);
                #endregion
            }
            #endregion

            #region 清理错误状态 重置按钮通知
            #region ID列
            // The column 0 indicator is reset to hidden with a red background, and it becomes
            // visible again only when a result matches this attribute's ObjectPath.
            if (dgAttribute.Columns[0] != null && frsObjectPath != null)
            {
                
                txtValidaObjectPath = frsObjectPath.FindName("txtValida") as TextBox;
                txtValidaObjectPath.ClearValidationError();
                txtValidaObjectPath.Background = new SolidColorBrush(System.Windows.Media.Colors.Red);
                txtValidaObjectPath.Visibility = Visibility.Collapsed;

            }
            #endregion 
            #region Name列
            if (dgAttribute.Columns[1] != null && frsName != null)
            {
                txtValidaName = frsName.FindName("txtName") as TextBox;
                txtValidaName.ClearValidationError();
            }
            #endregion
            #region Value列
            if (dgAttribute.Columns[2] != null && frsValue != null)
            {
                txtValidaValue = frsValue.FindName("txtValue") as TextBox;
                txtValidaValue.ClearValidationError();
            } 
            #endregion
            #endregion
            #region 错误信息进行设置
            // Each result is checked against all three keys, so one result can mark at most one
            // box, and several results can mark the same box. For an ObjectPath P and separator S,
            // the key P+S+"Value" marks the value box and P+S+"Name" marks the name box.
            foreach (ValidationResult result in ErrorsResults.Results)
            {
                #region 对象路径
                var errsUri = result.ValidationUri.Key;
                if (errsUri.ToLower() == validaAttribute.ObjectPath.ToLower() && txtValidaObjectPath != null)
                {
                    // ValidaUI collapses this column first, so it reappears only if some attribute
                    // has an object-path error.
                    dgAttribute.Columns[0].Visibility = Visibility.Visible;

                    // Displayed the error.
                    txtValidaObjectPath.SetValidation(result.Message);
                    txtValidaObjectPath.RaiseValidationError();

                    txtValidaObjectPath.Visibility = Visibility.Visible;
                }
                #endregion
                #region Value列
                var errs = validaAttribute.ObjectPath.ToLower() + ProcessPath.ProcessPathSeparator + "Value";
                if (errsUri.ToLower() == errs.ToLower() && txtValidaValue != null)
                {
                    txtValidaValue.SetValidation(result.Message);
                    txtValidaValue.RaiseValidationError();
                }
                #endregion
                #region name列
                var errsName = validaAttribute.ObjectPath.ToLower() + ProcessPath.ProcessPathSeparator + "Name";
                if (errsUri.ToLower() == errsName.ToLower() && txtValidaName != null)
                {
                    txtValidaName.SetValidation(result.Message);
                    txtValidaName.RaiseValidationError();
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Refreshes every row's error display after ErrorsResults changes. It is also called once
        /// the grid is first bound.
        /// </summary>
        public void ValidaUI()
        {
            #region 验证机制事件
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }
            // Hidden up front; AttributeValida shows it again if any ObjectPath error is found.
            if (dgAttribute.Columns[0] != null)
            {
                dgAttribute.Columns[0].Visibility = Visibility.Collapsed;
            }
            foreach (var item in dgAttribute.ItemsSource)
            {
                AttributeValida(null, item, false);
            } 
            #endregion
        }
        #endregion
        #region 控件相应事件
        private void ControlGridAttribute_Loaded(object sender, RoutedEventArgs e)
        {
            #region 第一次加载执行
            // Only the first Loaded builds the working list; later Loaded events leave it and its
            // unsaved edits alone.
            if (!IsFristLoad)
                return;
            IsFristLoad = false;
            if (ReceiveData == null)
            {
                return;
            }
            #endregion
            #region 新的Tab修改属性
            // Only the list is copied; Attribute is a class, so the grid edits the same objects
            // ReceiveData holds. Adds and removes wait for Save, but Lang and Value changes reach
            // those objects at once.
            tempAttributeList = new ObservableCollection<VALRELIO.Workflow.Process.Common.Attribute>();
            _receiveData.ForEach(p =>
            {
                tempAttributeList.Add(p);
            });
            // Setting null then the list forces the grid to rebuild its rows, so LoadingRow runs
            // again for each one.
            dgAttribute.ItemsSource = null;
            dgAttribute.ItemsSource = tempAttributeList;
            ValidaUI();
            #endregion
        }
        private void AttributeGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnDeleteAttribute.IsEnabled = dgAttribute.SelectedItems.Count > 0 ? true : false;
        }
        private void btnAddAttribute_Click(object sender, RoutedEventArgs e)
        {
            if (tempAttributeList == null)
            {
                return;
            }
            // Finds the lowest free number. Each time attributeN is already taken, count goes up
            // and the scan restarts, because i becomes -1 and then 0. With IDs attribute1 and
            // attribute2 the result is attribute3; with only attribute2 it is attribute1.
            int count = 1;
            for (int i = 0; i < tempAttributeList.Count; i++)
            {
                if (tempAttributeList[i].ID == "attribute" + count.ToString())
                {
                    count++;
                    i = -1;
                }
            }
            Attribute attribute = new Attribute
            {
                ID = "attribute" + count.ToString(),
                Name = "attribute" + count.ToString(),
                Lang = CultureInfo.CurrentUICulture.Name,
                Value = "",
                Description = ""
            };
            tempAttributeList.Add(attribute);
            // Rebinding rebuilds the rows so the new row gets its combo and validation state.
            dgAttribute.ItemsSource = null;
            dgAttribute.ItemsSource = tempAttributeList;
            dgAttribute.SelectedItem = attribute;
        }
        private void btnDeleteAttribute_Click(object sender, RoutedEventArgs e)
        {
            if (dgAttribute.SelectedItem != null)
            {
                // The ObservableCollection updates the grid on removal; only the single
                // SelectedItem is removed, even when several rows are selected.
                tempAttributeList.Remove(dgAttribute.SelectedItem as Attribute);
            }
        }
        private void AttributeGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                if (dgAttribute.SelectedItem == null)
                {
                    return;
                }
                // The handler ignores its arguments, so nulls are passed.
                btnDeleteAttribute_Click(null, null);
            }
        }
        /// <summary>
        /// The dialog reports the edited expression back through dialog_DoBackValue.
        /// </summary>
        private void btnModifyValue_Click(object sender, RoutedEventArgs e)
        {
            Attribute attribute = dgAttribute.SelectedItem as Attribute;
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            dialog.DoBackValue += new DlgExpressionDialog.DoThingCallBack(dialog_DoBackValue);
            // Seeds the dialog with the attribute's current value.
            dialog.ExpressValue = attribute.Value;
            dialog.Show();
        }
        /// <summary>
        /// Writes to whichever row is selected when the dialog calls back, not necessarily the row
        /// selected when it opened.
        /// </summary>
        private void dialog_DoBackValue(string value)
        {
            Attribute attribute = dgAttribute.SelectedItem as Attribute;
            attribute.Value = value;
            // Rebinding makes the grid show the new Value.
            dgAttribute.ItemsSource = null;
            dgAttribute.ItemsSource = tempAttributeList;
        }
        /// <summary>
        /// Also fires when SetDgAllComboBox sets SelectedItem, which writes the same code back; a
        /// null selection changes nothing.
        /// </summary>
        void comLang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comLang = sender as ComboBox;
            Language language = comLang.SelectedItem as Language;
            Attribute nTatribute = comLang.Tag as Attribute;
            if (language != null && nTatribute != null)
            {
                nTatribute.Lang = language.Code;
            }
        } 
        #endregion
        /// <summary>
        /// 保存tabpage的值
        /// </summary>
        public override bool Save()
        {
            // With no working list, such as when ReceiveData was null at load, nothing is written
            // and false is returned.
            if (tempAttributeList != null)
            {
                // Clearing and re-adding keeps the same ReceiveData instance the caller holds,
                // with its order matching the working list.
                ReceiveData.Clear();
                foreach (var item in tempAttributeList)
                {
                    ReceiveData.Add(item);
                }
                return true;
            }
            return false;
        }

    }
}
