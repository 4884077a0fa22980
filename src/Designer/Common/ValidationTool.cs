/*
 * Maps process validation results onto designer controls. Each method matches each result's
 * ValidationUri.Key against the keys of a dictionary whose values are UI objects. ValidaUITab and
 * ValidaEelement first undo marks from earlier runs and only then, if the results hold errors, add
 * new ones, so calling them again with fresh results replaces old marks. Tab and tree item keys
 * match when the result key contains them, while ValidaEelement needs a case-insensitive exact
 * match. Text boxes, combo boxes, check boxes and tree items show errors through the Tag-binding
 * extensions, other controls through red borders and tooltips.
 */
using System;
using VALRELIO.Workflow.Process.Validators;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Rules;
using System.Linq;
using VALRELIO.Workflow.Designer;


namespace VALRELIO.Workflow.Designer
{
    public class ValidationTool
    {
        /// <summary>
        /// 错误校验结果显示到UI
        /// </summary>
        /// <param name="ErrorsResults"></param>
        /// <param name="dicValidaTab"></param>
        public static void ValidaUITab(ProcessValidationResults ErrorsResults, Dictionary<string, object> dicValidaTab)
        {
            // A null map returns before anything is cleared; null or valid results still pass
            // through the clearing loop below.
            if (dicValidaTab == null)
                return;

            //还原图片，移除操作
            foreach (KeyValuePair<string, object> item in dicValidaTab)
            {
                if (item.Value is TabItem)
                {
                    TabItem tabItem = (TabItem)item.Value;
                    DockPanel dockPanel = tabItem.Header as DockPanel;
                    // Only tabs whose header is a DockPanel are reset to a plain text header;
                    // other tabs keep their header as it is.
                    if (dockPanel != null)
                    {
                        TabItemRemoveImage(tabItem);
                    }
                }
            }
            // Reaching here with null or valid results leaves the tabs cleared and adds nothing.
            if (ErrorsResults == null || ErrorsResults.IsValid || ErrorsResults.Results.Count <= 0)
                return;
           
            //添加图标
            for (int i = 0; i < ErrorsResults.Results.Count; i++)
            {
                string validationUriString = ErrorsResults.Results[i].ValidationUri.Key;
                foreach (KeyValuePair<string, object> item in dicValidaTab)
                {
                    // Substring match: a result key such as "x/general/name" marks a tab keyed
                    // "general", and one short tab key can match many results.
                    if (validationUriString.Contains(item.Key) && item.Value is TabItem)
                    {
                        TabItem tabItem = (TabItem)item.Value;
                        // Tag "load" marks a tab that already has the icon, so three errors for
                        // one tab still add a single image; TabItemRemoveImage resets Tag to null.
                        if (tabItem.Tag == null)
                        {
                            string headString = tabItem.Header.ToString();
                            tabItem.Header = Sylib.TVAddImg(headString, "images/dialogImages/error.png", 10, 10);
                            tabItem.Tag = "load";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 保证Grid中的文本框等控件都出现提示
        /// </summary>
        public static void ValidaEelement(ProcessValidationResults ErrorsResults, Dictionary<string, object> dicValidaUI)
        {
            if (dicValidaUI == null)
                return;

            Border borderResult;
            //无效验证
            foreach (KeyValuePair<string, object> item in dicValidaUI)
            {
                if (item.Value is Grid)
                {
                    Grid gdResult = (Grid)item.Value;
                    //移除动态添加的边框
                    object findBorder = gdResult.FindName("Validation");
                    if (findBorder is Border)
                    {
                        gdResult.Children.Remove(findBorder as Border);
                    }
                  
                    // Tooltips are cleared on each child as well as on the grid itself, matching
                    // the error pass, which sets them on both.
                    for (int j = 0; j < gdResult.Children.Count; j++)
                    {
                        ToolTipService.SetToolTip(gdResult.Children[j], null);
                    }
                    ToolTipService.SetToolTip(gdResult, null);
                }
                else if (item.Value is TextBox)
                {
                    TextBox textBox = (TextBox)item.Value;
                    // TextBox, ComboBox and CheckBox errors live in the Tag binding, so they are
                    // cleared through ClearValidationError instead of by border color.
                    textBox.ClearValidationError();
                }
                else if (item.Value is RichTextBox)
                {
                    RichTextBox textBox = (RichTextBox)item.Value;
                     ToolTipService.SetToolTip(textBox, null);
                     // Gray here and LightGray for DataGrid are the colors restored after a red
                     // error border.
                     textBox.BorderBrush = new SolidColorBrush(Colors.Gray);
                }
                else if (item.Value is Button)
                {
                    Button btnButton = (Button)item.Value;
                    ToolTipService.SetToolTip(btnButton, null);
                    btnButton.BorderBrush = new SolidColorBrush(Colors.Gray);
                }
                else if (item.Value is ComboBox)
                {
                    ComboBox comboBox = (ComboBox)item.Value;
                    comboBox.ClearValidationError();
                }
                else if (item.Value is CheckBox)
                {
                    CheckBox checkBox = (CheckBox)item.Value;
                    checkBox.ClearValidationError();
                }
                else if (item.Value is DataGrid)
                {
                    DataGrid dg = (DataGrid)item.Value;
                    dg.BorderBrush = new SolidColorBrush(Colors.LightGray);
                    ToolTipService.SetToolTip(dg, null);
                }
            }

            if (ErrorsResults == null || ErrorsResults.IsValid || ErrorsResults.Results.Count <= 0)
                return;

            //显示无效的提示
            for (int i = 0; i < ErrorsResults.Results.Count; i++)
            {
                string validationUriString = ErrorsResults.Results[i].ValidationUri.Key;
                foreach (KeyValuePair<string, object> item in dicValidaUI)
                {
                    // Exact match ignoring case; several results can hit the same entry, and then
                    // the later result's message replaces the earlier one on tooltips and
                    // bindings.
                    if (validationUriString.ToLower() == item.Key.ToLower())
                    {
                        if (item.Value is Grid)
                        {
                            Grid gdResult = (Grid)item.Value;
                            Label resultLabel = new Label();
                            resultLabel.Foreground = new SolidColorBrush(Colors.Red);
                            resultLabel.Content = ErrorsResults.Results[i].Message;
                            
                            borderResult=new Border();
                            borderResult.BorderBrush=new SolidColorBrush(Colors.Red);
                            borderResult.BorderThickness=new System.Windows.Thickness(1);
                            borderResult.Name="Validation";
                            // The border starts at cell 0,0 and spans all defined columns and
                            // rows, so a grid with 3 columns and 2 rows gets ColumnSpan 3 and
                            // RowSpan 2; with no definitions both spans keep their default of 1.
                            borderResult.SetValue(Grid.ColumnProperty, 0);
                            borderResult.SetValue(Grid.RowProperty, 0);

                            //计算显示的行列数
                            if (gdResult.ColumnDefinitions.Count > 0)
                            {
                                borderResult.SetValue(Grid.ColumnSpanProperty, gdResult.ColumnDefinitions.Count);
                            }
                            if (gdResult.RowDefinitions.Count > 0)
                            {
                                borderResult.SetValue(Grid.RowSpanProperty, gdResult.RowDefinitions.Count);
                            }

                            // Added as the last child, the border is drawn on top of the grid's
                            // other children.
                            gdResult.Children.Add(borderResult);

                            // This loop runs after the border is added, so the border gets the
                            // tooltip as well.
                            for (int j = 0; j < gdResult.Children.Count; j++)
                            {
                               ToolTipService.SetToolTip(gdResult.Children[j], resultLabel);
                            }
                            ToolTipService.SetToolTip(gdResult, resultLabel); 
                          
                        }
                        else if (item.Value is TextBox)
                        {
                            TextBox textBox = (TextBox)item.Value;
                            // SetValidation installs a fresh binding carrying this message, then
                            // RaiseValidationError makes its setter throw so the text box shows
                            // the error.
                            textBox.SetValidation(ErrorsResults.Results[i].Message);
                            textBox.RaiseValidationError();
                        }
                        else if (item.Value is RichTextBox)
                        {
                            RichTextBox textBox = (RichTextBox)item.Value;
                            textBox.BorderBrush = new SolidColorBrush(Colors.Red);

                            Label resultLabel = new Label();
                            resultLabel.Foreground = new SolidColorBrush(Colors.Red);
                            resultLabel.Content = ErrorsResults.Results[i].Message;
                            ToolTipService.SetToolTip(textBox, resultLabel);

                        }
                        else if (item.Value is DataGrid)
                        {
                            DataGrid dataGrid = (DataGrid)item.Value;

                            Label resultLabel = new Label();
                            resultLabel.Foreground = new SolidColorBrush(Colors.Red);
                            resultLabel.Content = ErrorsResults.Results[i].Message;  

                            dataGrid.BorderBrush = new SolidColorBrush(Colors.Red);
                            
                            ToolTipService.SetToolTip(dataGrid, resultLabel);
                        }
                        else if (item.Value is Button)
                        {
                            Button btnButton = (Button)item.Value;
                            // Buttons get the plain message string as tooltip rather than a red
                            // Label.
                            ToolTipService.SetToolTip(btnButton, ErrorsResults.Results[i].Message);
                            btnButton.BorderBrush = new SolidColorBrush(Colors.Red);
                        }
                        else if (item.Value is ComboBox)
                        {
                            ComboBox comboBox = (ComboBox)item.Value;
                            comboBox.SetValidation(ErrorsResults.Results[i].Message);
                            comboBox.RaiseValidationError();
                        }
                        else if (item.Value is CheckBox)
                        {
                            CheckBox checkBox = (CheckBox)item.Value;
                            checkBox.SetValidation(ErrorsResults.Results[i].Message);
                            checkBox.RaiseValidationError();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 校验Tab节点上的TV元素
        /// </summary>
        public static void ValidaTvItem(ProcessValidationResults ErrorsResults, Dictionary<string, object>dicValidaTvItem)
        {
            // Unlike the two methods above, this one only adds marks and never clears those from
            // earlier calls.
            if (ErrorsResults == null || ErrorsResults.IsValid || dicValidaTvItem == null)
                return;

            //添加图标
            for (int i = 0; i < ErrorsResults.Results.Count; i++)
            {
                string validationUriString = ErrorsResults.Results[i].ValidationUri.Key;
                foreach (KeyValuePair<string, object> item in dicValidaTvItem)
                {
                    // Same substring match as for tabs; every matching tree item gets the error.
                    if (validationUriString.Contains(item.Key) && item.Value is TreeViewItem)
                    {
                        TreeViewItem tvItem = (TreeViewItem)item.Value;
                        if (tvItem != null)
                        {
                            // A fixed message is shown rather than the result's own message.
                            tvItem.SetValidation("请处理错误!");
                            tvItem.RaiseValidationError();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 校验Rule列表
        /// </summary>
        /// <param name="comboBox"></param>
        /// <param name="ErrorsResults"></param>
        public static void ValidadRuleCombox(ComboBox comboBox, string ErrorsResults)
        {
            // Only a null message is ignored; an empty string still raises an error with empty
            // text.
            if (ErrorsResults == null)
                return;

            if(comboBox!=null)
            {
                comboBox.SetValidation(ErrorsResults);
                comboBox.RaiseValidationError();
            }
        }

        public static void ValidadRuleComboxItem(ComboBoxItem comboBoxItem, ProcessValidationResults ErrorsResults, string errorKey)
        {
            if (comboBoxItem == null || ErrorsResults == null || ErrorsResults.Results == null || string.IsNullOrEmpty(errorKey))
                return;
            // Only the first result whose key contains errorKey is shown: the item gets a red
            // background and that result's message as tooltip, and nothing here removes them
            // again.
            VALRELIO.Runtime.Validation.ValidationResult r = ErrorsResults.Results.FirstOrDefault(p => { return p.ValidationUri.Key.Contains(errorKey); });
            if (r != null)
            {
                comboBoxItem.Background = new SolidColorBrush(Colors.Red);
                Label resultLabel = new Label();
                resultLabel.Foreground = new SolidColorBrush(Colors.Red);
                resultLabel.Content = r.Message;
                ToolTipService.SetToolTip(comboBoxItem, resultLabel);
            }
        }

        /// <summary>
        /// Marks the grid with the given message directly, without consulting any results; dg must
        /// not be null.
        /// </summary>
        public static void ValidaDataGridSelf(DataGrid dg,string errorMessage)
        {
            Label resultLabel = new Label();
            resultLabel.Foreground = new SolidColorBrush(Colors.Red);
            resultLabel.Content = errorMessage;
            dg.BorderBrush = new SolidColorBrush(Colors.Red);
            ToolTipService.SetToolTip(dg, resultLabel);
        }

        /// <summary>
        /// 改变选择Rule
        /// </summary>
        /// <param name="dg"></param>
        /// <param name="currentSelRule"></param>
        public static void ChangeDgRuleSelectColor(DataGrid dg, Rule  currentSelRule)
        {
            // Every row's txtName text box is reset to transparent, then only the selected rule's
            // row is shaded LightGray.
            if (dg.ItemsSource == null || currentSelRule == null)
                return;

            TextBox tt;
            foreach (object item in dg.ItemsSource)
            {
                // GetCellContent returns null for rows that have no generated cell, such as rows
                // scrolled out of a virtualized grid, so those rows are skipped.
                if (dg.Columns[0] != null && dg.Columns[0].GetCellContent(item) != null)
                {
                    tt = dg.Columns[0].GetCellContent(item).FindName("txtName") as TextBox;
                    if (tt != null)
                        tt.Background = new SolidColorBrush(Colors.Transparent);
                }
            }
            //选择行

            if (dg.Columns[0] != null && dg.Columns[0].GetCellContent(currentSelRule) != null)
            {
                // The rule itself is passed as the row item, so a row is found only if
                // currentSelRule is one of the ItemsSource objects.
                tt = dg.Columns[0].GetCellContent(currentSelRule).FindName("txtName") as TextBox;
                if (tt != null)
                    tt.Background = new SolidColorBrush(Colors.LightGray);
            }
           
        }

        /// <summary>
        /// Restores a tab header to plain text: the first TextBlock among the DockPanel's direct
        /// visual children supplies the text, and Tag is cleared so ValidaUITab can add the icon
        /// again. The header must be a DockPanel holding a TextBlock; ValidaUITab checks the first
        /// before calling.
        /// </summary>
        public static void TabItemRemoveImage(TabItem tabItem)
        {
            DockPanel header = (DockPanel)tabItem.Header;
            TextBlock txtBlock = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(header) - 1; i++)
            {
                DependencyObject obj = VisualTreeHelper.GetChild(header, i);
                txtBlock = obj as TextBlock;
                if (txtBlock != null)
                    break;
            }
            string headString = txtBlock.Text;
            tabItem.Header = headString;
            tabItem.Tag = null;
        }
    }
}
