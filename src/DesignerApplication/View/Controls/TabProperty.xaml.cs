/*
 * Edits a list of Property variables in a WPF DataGrid, where each row's data type and
 * input/output role are picked from combo boxes and validation errors are drawn onto that row's
 * cells. The host assigns ReceivePropertyList, and optionally ErrorsResults, and the Loaded
 * handler then binds the grid. Every row the grid generates passes through LoadingRow, which fills
 * the row's combo boxes and marks its errors. Adds and deletes change both the bound list and the
 * shared EntityAndPropertytransfers.CurrentNodeAndProcessProperty collection. Because a plain List
 * raises no change notifications, each change rebinds ItemsSource, and values can also be edited
 * through an expression dialog that calls back into this control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Designer.Common.Framework;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabProperty : MyTabBasePage
    {
        /// <summary>
        /// 类型
        /// </summary>
        public List<PropertyType> typeList { get; set; }
        /// <summary>
        /// 变量的参数类型
        /// </summary>
        public List<PropertyType> typePropertyList { get; set; }

        /// <summary>
        /// Names the field ("Value" or "DefaultValue") that the next expression-dialog callback
        /// writes into; it is set when the dialog is opened.
        /// </summary>
        private string tempType;

        /// <summary>
        /// Backing store for ReceivePropertyList. The grid binds to this same list instance, so
        /// grid edits and the add/delete handlers change the assigned list itself.
        /// </summary>
        private List<Property> _originalData;

        //接收的属性列表对象
        public List<Property> ReceivePropertyList
        {
            get
            {
                return _originalData;
            }
            set
            {

                _originalData = value;
            }
        }
        /// <summary>
        /// 错误结果列表
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }

        public TabProperty()
        {
            InitializeComponent();
            // Binding is deferred to Loaded, so ReceivePropertyList and ErrorsResults only need to
            // be assigned before the control is shown.
            this.Loaded += ControlGridProperty_Loaded;
            //添加属性的数据类型
            typeList = new List<PropertyType>();
            // These names are matched exactly against Property.Type in SetDgAllComboBox, and
            // comType_SelectionChanged writes them back into Property.Type, so they are the stored
            // type values.
            typeList.Add(new PropertyType
            {
                Name = "字符串"
            });
            typeList.Add(new PropertyType
            {
                Name = "数字"
            });
            typeList.Add(new PropertyType
            {
                Name = "日期"
            });

            //添加属性的参数属性列表
            typePropertyList = new List<PropertyType>();
            // The blank entry lets the user clear the role; comPropertyType_SelectionChanged
            // treats a blank or whitespace name as neither input nor output.
            typePropertyList.Add(new PropertyType
            {
                Name = "  " //为了UI显示需要，添加一个空白选项
            });
            typePropertyList.Add(new PropertyType
            {
                Name = "输入"
            });
            typePropertyList.Add(new PropertyType
            {
                Name = "输出"
            });
        }
        /// <summary>
        ///绑定事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ControlGridProperty_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a list there is nothing to bind, so the grid stays empty and no validation
            // is shown.
            if (ReceivePropertyList == null)
            {
                return;
            }

            // Clearing first forces the grid to regenerate its rows even when the same list
            // instance is assigned again; every handler here refreshes the plain List this way.
            PropertyGrid.ItemsSource = null;
            PropertyGrid.ItemsSource = ReceivePropertyList;

            // Rows the grid has not generated yet have no cell content at this point, so they are
            // marked later as LoadingRow reaches them.
            this.ValidaUI();
        }

        /// <summary>
        /// Runs for each row the grid realizes, including after every rebind, so combo selections
        /// and error marks are rebuilt from the data each time.
        /// </summary>
        private void PropertyGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //判断绑定类型为下拉框
            this.SetDgAllComboBox(e);

            #region 行加载后
            // PropertyGridValida loops over ErrorsResults.Results without its own null check, so
            // this guard must stay ahead of that call.
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null)
            {
                return;
            }

            this.PropertyGridValida(e, null, true);
            #endregion
        }

        #region 判断类型为下拉框

        /// <summary>
        /// 判断类型为下拉框
        /// </summary>
        /// <param name="e"></param>
        private void SetDgAllComboBox(DataGridRowEventArgs e)
        {
            // Columns are addressed by index: 3 holds the data type combo box and 6 the
            // input/output combo box, so reordering columns in the XAML breaks this method.
            Property Property = e.Row.DataContext as Property;
            //数据类型
            if (this.PropertyGrid.Columns[3] != null && this.PropertyGrid.Columns[3].GetCellContent(e.Row) != null)
            {
                ComboBox comType = this.PropertyGrid.Columns[3].GetCellContent(e.Row).FindName("comType") as ComboBox;
                if (comType != null)
                {
                    if (comType.ItemsSource == null)
                    {
                        // The item source is assigned only once per combo box, and reused row
                        // content keeps the source it already has.
                        comType.ItemsSource = this.typeList;
                        comType.DisplayMemberPath = "Name";
                    }
                    if (Property != null)
                    {
                        // Tag must be set before SelectedItem, because setting SelectedItem raises
                        // comType_SelectionChanged, which reads the row's Property from Tag.
                        comType.Tag = Property;
                        // A Type matching none of the three names yields null, which leaves the
                        // combo box with no selection.
                        comType.SelectedItem = this.typeList.FirstOrDefault(p => p.Name == Property.Type);
                    }
                }
            }
            //参数属性类型
            if (this.PropertyGrid.Columns[6] != null && this.PropertyGrid.Columns[6].GetCellContent(e.Row) != null)
            {
                ComboBox comPropertyType = this.PropertyGrid.Columns[6].GetCellContent(e.Row).FindName("comPropertyType") as ComboBox;
                if (comPropertyType != null)
                {
                    if (comPropertyType.ItemsSource == null)
                    {
                        comPropertyType.ItemsSource = this.typePropertyList;
                        comPropertyType.DisplayMemberPath = "Name";
                    }
                    if (Property != null)
                    {
                        comPropertyType.Tag = Property;
                        // Stays null when the property is both input and output, or neither. Null
                        // matches no entry, not even the blank one, so nothing is selected, and
                        // the handler leaves the flags unchanged when it sees a null item.
                        string propertyType = null;
                        if (Property.IsInput && !Property.IsOutput)
                        {
                            propertyType = "输入";
                        }
                        else if (!Property.IsInput && Property.IsOutput)
                        {
                            propertyType = "输出";
                        }
                        comPropertyType.SelectedItem = this.typePropertyList.FirstOrDefault(p => p.Name == propertyType);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 属性列表显示验证
        /// </summary>
        /// <param name="e"></param>
        /// <param name="itemData"> 行数据</param>
        /// <param name="isLoadingRow">是否Loading行数据</param>
        private void PropertyGridValida(DataGridRowEventArgs e, object itemData, bool isLoadingRow)
        {
            // Works in two modes. From LoadingRow it reads cells from the generated row; from
            // ValidaUI it looks them up by data item, where GetCellContent returns null for items
            // without a generated row, and those cells are skipped. Every found cell's earlier
            // error is cleared before the results are matched.
            Property Property = null;
            FrameworkElement dgcEID = null;
            TextBox elementEID = null;

            FrameworkElement dgcID = null;

            FrameworkElement dgcName = null;

            FrameworkElement dgcType = null;

            FrameworkElement dgcValue = null;

            TextBox elementID = null;

            TextBox elementName = null;

            ComboBox elementType = null;

            TextBox elementValue = null;

            #region

            if (isLoadingRow)
            {
                //加载行对象
                Property = e.Row.DataContext as Property;
                dgcEID = this.PropertyGrid.Columns[0].GetCellContent(e.Row);

                dgcID = this.PropertyGrid.Columns[1].GetCellContent(e.Row);

                dgcName = this.PropertyGrid.Columns[2].GetCellContent(e.Row);

                dgcType = this.PropertyGrid.Columns[3].GetCellContent(e.Row);

                dgcValue = this.PropertyGrid.Columns[4].GetCellContent(e.Row);
            }
            else
            {
                //删除或者添加行对象
                Property = itemData as Property;
                dgcEID = this.PropertyGrid.Columns[0].GetCellContent(itemData);

                dgcID = this.PropertyGrid.Columns[1].GetCellContent(itemData);

                dgcName = this.PropertyGrid.Columns[2].GetCellContent(itemData);

                dgcType = this.PropertyGrid.Columns[3].GetCellContent(itemData);

                dgcValue = this.PropertyGrid.Columns[4].GetCellContent(itemData);
            }

            //EID
            if (this.PropertyGrid.Columns[0] != null && dgcEID != null)
            {
                elementEID = dgcEID.FindName("txtValida") as TextBox;
                // Clearing before matching keeps a row that is re-validated after its error was
                // fixed from showing a stale mark.
                ValidationExtension.ClearValidationError(elementEID);
                //显示控制
                elementEID.Background = new SolidColorBrush(Colors.Red);
                elementEID.Visibility = Visibility.Collapsed;//控制错误显示
            }

            //ID
            if (this.PropertyGrid.Columns[1] != null && dgcID != null)
            {
                elementID = dgcID.FindName("txtID") as TextBox;
                ValidationExtension.ClearValidationError(elementID);
            }

            //Name
            if (this.PropertyGrid.Columns[2] != null && dgcName != null)
            {
                elementName = dgcName.FindName("txtName") as TextBox;
                ValidationExtension.ClearValidationError(elementName);
            }

            //Type
            if (this.PropertyGrid.Columns[3] != null && dgcType != null)
            {
                elementType = dgcType.FindName("comType") as ComboBox;
                ValidationExtension.ClearValidationError(elementType);
            }

            //Value
            if (this.PropertyGrid.Columns[4] != null && dgcValue != null)
            {
                elementValue = dgcValue.FindName("txtValue") as TextBox;
                ValidationExtension.ClearValidationError(elementValue);
            }
            #endregion

            // Keys are compared lower-cased on both sides, so matching ignores case. A key equal
            // to the row's ObjectPath is an error on the object itself; ObjectPath plus
            // ProcessPath.ProcessPathSeparator plus a field name targets that field's cell. For
            // example, with ObjectPath "p1", the ID key is "p1" + separator + "ID", lowered.
            foreach (ValidationResult vr in this.ErrorsResults.Results)
            {
                #region 变量属性

                //报错该Key
                string errorKey = vr.ValidationUri.Key;//errorKey可能为对象key也可能为对象属性key

                //EID
                if (errorKey.ToLower() == Property.ObjectPath.ToLower() && elementEID != null)
                {
                    // This undoes the collapse done at the start of ValidaUI, so column 0
                    // reappears only if some validated row has an object-level error.
                    this.PropertyGrid.Columns[0].Visibility = Visibility.Visible;
                    ValidationExtension.SetValidation(elementEID, vr.Message);
                    ValidationExtension.RaiseValidationError(elementEID);
                    elementEID.Visibility = Visibility.Visible;
                }
                //PropertyGrid.Columns[1]
                //ID
                string propertyIDKey = Property.ObjectPath.ToLower() + ProcessPath.ProcessPathSeparator + "ID";
                if (errorKey.ToLower() == propertyIDKey.ToLower() && elementID != null)
                {
                    ValidationExtension.SetValidation(elementID, vr.Message);
                    ValidationExtension.RaiseValidationError(elementID);
                }

                //PropertyGrid.Columns[2]
                //Name
                string propertyNameKey = Property.ObjectPath.ToLower() + ProcessPath.ProcessPathSeparator + "Name";
                if (errorKey.ToLower() == propertyNameKey.ToLower() && elementName != null)
                {
                    ValidationExtension.SetValidation(elementName, vr.Message);
                    ValidationExtension.RaiseValidationError(elementName);
                }

                //PropertyGrid.Columns[3]
                //Type
                string propertyTypeKey = Property.ObjectPath.ToLower() + ProcessPath.ProcessPathSeparator + "Type";
                if (errorKey.ToLower() == propertyTypeKey.ToLower() && elementValue != null)
                {
                    ValidationExtension.SetValidation(elementType, vr.Message);
                    ValidationExtension.RaiseValidationError(elementType);
                }

                //PropertyGrid.Columns [4] 
                //Value
                string propertyValueKey = Property.ObjectPath.ToLower() + ProcessPath.ProcessPathSeparator + "Value";
                if (errorKey.ToLower() == propertyValueKey.ToLower() && elementValue != null)
                {
                    ValidationExtension.SetValidation(elementValue, vr.Message);
                    ValidationExtension.RaiseValidationError(elementValue);
                }

                #endregion
            }
        }

        #region 验证后消息显示

        /// <summary>
        /// 验证结果View层
        /// </summary>
        public void ValidaUI()
        {
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null)
            {
                return;
            }

            // The marker column is hidden first, so it returns only when PropertyGridValida finds
            // an object-level error.
            this.PropertyGrid.Columns[0].Visibility = Visibility.Collapsed;
            // Each item is validated through the object overload of GetCellContent rather than
            // through a row.
            foreach (var item in this.PropertyGrid.ItemsSource)
            {
                this.PropertyGridValida(null, item, false);
            }
        }
        #endregion

        #region 属性grid事件

        //属性列表选择事件
        private void PropertyGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deleting is possible only while at least one row is selected.
            this.btnDeleteProperty.IsEnabled = this.PropertyGrid.SelectedItems.Count > 0;
        }

        //添加属性grid事件
        private void btnAddProperty_Click(object sender, RoutedEventArgs e)
        {
            if (ReceivePropertyList == null)
            {
                return;
            }
            // Picks the smallest n from 1 whose ID "property"+n is unused. With property1 and
            // property3 present, the loop stops at 2.
            int temp = 1;
            while (ReceivePropertyList.Any(p => p.ID == "property" + temp.ToString()))
            {
                temp++;
            }
            Property addProperty = new Property()
            {
                ID = "property" + temp.ToString(),
                Name = "新建变量" + temp.ToString(),
                Type = "字符串",
                Value = "",
                DefaultValue = "",
                Description = ""
            };
            // The new property goes into both the bound list and the shared collection, and the
            // delete paths remove it from both by ID, which keeps the two in step.
            this.ReceivePropertyList.Add(addProperty);

            #region  添加属性

            EntityAndPropertytransfers.CurrentNodeAndProcessProperty.Add(addProperty);
            #endregion

            // Rebinding clears the selection, so the new row is selected afterwards.
            this.PropertyGrid.ItemsSource = null;
            this.PropertyGrid.ItemsSource = ReceivePropertyList;
            this.PropertyGrid.SelectedItem = addProperty;
        }
        //删除属性grid事件
        private void btnDeleteProperty_Click(object sender, RoutedEventArgs e)
        {
            //移除行
            Property nextItem = null;
            // Neighbours are found before removal so the selection can move on, preferring the
            // item after the selected one and otherwise the one before. Deleting index 2 of 5
            // selects the old index 3; deleting the last of 5 (index 4) selects index 3; deleting
            // the only item selects nothing.
            int pre_index = this.PropertyGrid.SelectedIndex - 1;
            int next_index = this.PropertyGrid.SelectedIndex + 1;
            if (this.ReceivePropertyList.Count > next_index)
            {
                nextItem = this.ReceivePropertyList[next_index];
            }
            else if (this.ReceivePropertyList.Count >= pre_index && pre_index != -1)
            {
                nextItem = this.ReceivePropertyList[pre_index];
            }
            Property removeModel = (Property)this.PropertyGrid.SelectedItem;
            this.ReceivePropertyList.Remove(removeModel);
            this.PropertyGrid.ItemsSource = null;
            this.PropertyGrid.ItemsSource = ReceivePropertyList;
            this.PropertyGrid.SelectedItem = nextItem;

            #region 删除属性

            // The shared collection is matched by ID rather than by reference, and only the first
            // entry with that ID is removed.
            Property deleteProperty = EntityAndPropertytransfers.CurrentNodeAndProcessProperty.FirstOrDefault(p => p.ID == removeModel.ID);
            EntityAndPropertytransfers.CurrentNodeAndProcessProperty.Remove(deleteProperty);

            #endregion
        }

        //数据类型
        private void comType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox type = sender as ComboBox;
            PropertyType propertyType = type.SelectedItem as PropertyType;
            Property property = type.Tag as Property;
            if (property != null && propertyType != null)
            {
                // Copies the picked display name straight into Property.Type.
                property.Type = propertyType.Name;
            }
        }

        //参数属性
        private void comPropertyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox type = sender as ComboBox;
            PropertyType propertyType = type.SelectedItem as PropertyType;
            Property property = type.Tag as Property;
            if (property != null && propertyType != null)
            {
                // A name matching none of these three cases leaves both flags as they were.
                if (string.IsNullOrEmpty(propertyType.Name) || propertyType.Name.Trim().Length == 0)
                {
                    property.IsInput = false;
                    property.IsOutput = false;
                }
                else if (propertyType.Name == "输出")
                {
                    property.IsInput = false;
                    property.IsOutput = true;
                }
                else if (propertyType.Name == "输入")
                {
                    property.IsInput = true;
                    property.IsOutput = false;
                }
            }
        }

        private void btnModifyValue_Click(object sender, RoutedEventArgs e)
        {
            Property property = this.PropertyGrid.SelectedItem as Property;

            DlgExpressionDialog dialog = new DlgExpressionDialog();
            // The dialog is opened with Show, so this method returns at once and the result
            // arrives later through dialog_DoBackValue.
            dialog.ExpressValue = property.Value;
            dialog.DoBackValue += new DlgExpressionDialog.DoThingCallBack(dialog_DoBackValue);
            dialog.Show();
            // Tells dialog_DoBackValue to write the returned text into Value.
            tempType = "Value";

        }
        private void dialog_DoBackValue(string value)
        {
            // Writes to the row selected when the dialog answers, which need not be the row
            // selected when it was opened.
            Property property = this.PropertyGrid.SelectedItem as Property;
            if (tempType == "DefaultValue")
            {
                property.DefaultValue = value;
            }
            if (tempType == "Value")
            {
                property.Value = value;
            }
            // Rebinding redraws the rows so the new value shows.
            this.PropertyGrid.ItemsSource = null;
            this.PropertyGrid.ItemsSource = ReceivePropertyList;
        }

        /// <summary>
        /// Performs the same write-back as dialog_DoBackValue and is likewise steered by tempType.
        /// </summary>
        private void dlgExpressionSet_DoBackValue(string value)
        {
            Property property = this.PropertyGrid.SelectedItem as Property;
            if (tempType == "DefaultValue")
            {
                property.DefaultValue = value;
            }
            if (tempType == "Value")
            {
                property.Value = value;
            }
            this.PropertyGrid.ItemsSource = null;
            this.PropertyGrid.ItemsSource = ReceivePropertyList;
        }

        /// <summary>
        /// 快捷键删除某行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PropertyGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // Unlike the delete button, this path picks no neighbouring row, so nothing is
            // selected after the rebind.
            if (e.Key == Key.Delete)
            {
                if (PropertyGrid.SelectedItem == null) return;
                Property property = PropertyGrid.SelectedItem as Property;
                ReceivePropertyList.Remove(property);
                this.PropertyGrid.ItemsSource = null;
                this.PropertyGrid.ItemsSource = ReceivePropertyList;

                Property deleteProperty = EntityAndPropertytransfers.CurrentNodeAndProcessProperty.FirstOrDefault(p => p.ID == property.ID);
                EntityAndPropertytransfers.CurrentNodeAndProcessProperty.Remove(deleteProperty);
            }
        }
        #endregion

    }
    public class PropertyType
    {
        /// <summary>
        /// Shown through DisplayMemberPath, and this is the text compared with and written into
        /// Property.Type, or matched to set IsInput and IsOutput.
        /// </summary>
        public string Name { get; set; }

        public string ValueData { get; set; }

        public PropertyType()
        {
        }

    }
}
