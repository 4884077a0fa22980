/*
 * Edits a list of vote items in a data grid and writes the edits back only when Save is called.
 * Setting SrcData copies its items into a private observable collection shown by the grid; adding,
 * deleting and the Delete key change only that collection, while the language dialog edits the
 * selected item's values. When DefaultSelectOnlyOne is true, checking a row's box clears the boxes
 * of the other rows, and VoteItemConvert turns an item's expression dictionary into display text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClVoteItem : UserControl
    {
        /// <summary>
        /// The item whose values are open in the language dialog, kept so the OK handler can
        /// reselect it after rebinding.
        /// </summary>
        private VoteItem modifyValue;
        /// <summary>
        /// Null until SrcData is first set to a non-null list; until then adding and Save do
        /// nothing.
        /// </summary>
        private ObservableCollection<VoteItem> tempVoteItemList; //临时使用

        private List<VoteItem> _originalData;
        private DlgLanguageSetDialog dialog;

        /// <summary>
        /// Registered with no metadata, so the property defaults to false and the single-check rule
        /// is off unless set.
        /// </summary>
        public static readonly DependencyProperty DefaultSelectOnlyOneProperty = DependencyProperty.Register(
            "DefaultSelectOnlyOne", typeof(bool), typeof(ClVoteItem), null);

        public bool DefaultSelectOnlyOne
        {
            get
            {
                //通过强制转换返回表达式的值  
                return (bool)GetValue(DefaultSelectOnlyOneProperty);
            }
            set
            {
                SetValue(DefaultSelectOnlyOneProperty, value);
            }
        }
        public List<VoteItem> SrcData
        {
            get { return _originalData; }
            // A list rebuilds the working collection; null only clears the grid and keeps the
            // previous working collection.
            set
            {
                _originalData = value;
                if (SrcData != null)
                {
                    LoadData();
                }
                else
                {
                    //如果属性集为null，则清空界面元素
                    dgVoteItem.ItemsSource = null;
                }
            }
        }

        public ClVoteItem()
        {
            InitializeComponent();
        }

        private void LoadData()
        {
            // Items are added by reference, so adding or removing rows leaves the source list
            // alone until Save, while edits to an item's own values reach the same object in both.
            tempVoteItemList = new ObservableCollection<VoteItem>();

            _originalData.ForEach(p =>
            {
                tempVoteItemList.Add(p);
            });

            // Clearing ItemsSource first makes the grid regenerate its rows even though the same
            // collection may be assigned again.
            this.dgVoteItem.ItemsSource = null;
            this.dgVoteItem.ItemsSource = tempVoteItemList;
        }

        private void AttributeGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnDeleteAttribute.IsEnabled = this.dgVoteItem.SelectedItems.Count > 0;
        }

        private void btnAddAttribute_Click(object sender, RoutedEventArgs e)
        {
            if (tempVoteItemList == null)
            {
                return;
            }

            VoteItem voteItem = new VoteItem();
            tempVoteItemList.Add(voteItem);

            this.dgVoteItem.ItemsSource = null;
            this.dgVoteItem.ItemsSource = tempVoteItemList;
            this.dgVoteItem.SelectedItem = voteItem;
        }

        private void btnDeleteAttribute_Click(object sender, RoutedEventArgs e)
        {
            if (this.dgVoteItem.SelectedItem != null)
            {
                tempVoteItemList.Remove((Process.Common.VoteItem)this.dgVoteItem.SelectedItem);
            }
        }

        private void AttributeGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                if (this.dgVoteItem.SelectedItem == null)
                {
                    return;
                }
                // The button handler ignores its arguments, so null is enough.
                btnDeleteAttribute_Click(null, null);
            }
        }

        private void btnModifyValue_Click(object sender, RoutedEventArgs e)
        {
            modifyValue = null;
            modifyValue = this.dgVoteItem.SelectedItem as VoteItem;
            if (modifyValue != null)
            {
                dialog = new DlgLanguageSetDialog();
                // The dialog gets the Values view of the selected item's dictionary.
                dialog.SrcNameLst = modifyValue.Values.Values;
                dialog.OkClicked += new EventHandler(dialog_OkClicked);
                dialog.Show();
            }
        }

        void dialog_OkClicked(object sender, EventArgs e)
        {
            // Rebinding regenerates the rows so the converter runs again for the edited item,
            // which is then reselected.
            this.dgVoteItem.ItemsSource = null;
            this.dgVoteItem.ItemsSource = tempVoteItemList;
            this.dgVoteItem.SelectedItem = modifyValue;
        }
        public void Save()
        {
            if (tempVoteItemList == null || SrcData == null)
            {
                return;
            }

            // Replaces the source list's contents in place, so any holder of the same list sees
            // the result; e.g. source [a,b] with c added and a deleted becomes [b,c].
            this.SrcData.Clear();
            foreach (VoteItem item in tempVoteItemList)
            {
                SrcData.Add(item);
            }
        }




        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (!this.DefaultSelectOnlyOne) return;

            // Rows the grid has not realized give null cell content and are skipped.
            foreach (var item in this.dgVoteItem.ItemsSource)
            {
                if (this.dgVoteItem.SelectedItem != item && this.dgVoteItem.Columns[0] != null &&
                    this.dgVoteItem.Columns[0].GetCellContent(item) != null)
                {
                    var ck = this.dgVoteItem.Columns[0].GetCellContent(item).FindName("ck") as CheckBox;
                    ck.IsChecked = false;
                }
            }
        }

    }

    #region 转换器
    public class VoteItemConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string defaultShowValue = "";

            // A null value yields an empty string; a value of another type reaches AppStatic as
            // null.
            if (value != null)
            {
                Dictionary<string, Expression> dicName = value as Dictionary<string, Expression>;
                defaultShowValue = AppStatic.GetDefaultExpressValue(dicName);
            }

            return defaultShowValue;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return "";
        }
        #endregion
    }


}
