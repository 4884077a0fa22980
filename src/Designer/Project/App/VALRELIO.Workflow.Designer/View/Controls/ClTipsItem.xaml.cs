/*
 * Edits a language-keyed dictionary of TipsItem entries through a working ObservableCollection
 * shown in AttributeGrid. Assigning SrcTipsItem fills that collection from the dictionary via
 * CloneTools.CopyCollection, and add, delete, language and expression edits all go through the
 * collection. Each grid row's language ComboBox is bound to the fixed language list and tagged
 * with its row's item, so picking a language writes the code straight onto that item. The source
 * dictionary is only rewritten when Save is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Process.Common;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Globalization;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClTipsItem : UserControl
    {
        private List<Language> languageList;

        /// <summary>
        /// Stays null until SrcTipsItem is given a non-null dictionary; the add handler and Save
        /// return early while it is null.
        /// </summary>
        ObservableCollection<TipsItem> tempTipsList;

        /// <summary>
        /// Selects the field the next dialog result is written to: "topics" writes Topics, and any
        /// other value, including "content", writes Content.
        /// </summary>
        string dlgExpressionSetType = "";

        /// <summary>
        /// 源属性集合
        /// </summary>
        private Dictionary<string, TipsItem> _srcTipsItem;
        /// <summary>
        /// Assigning null stores null without reloading, so the grid keeps showing the previous
        /// working list.
        /// </summary>
        public Dictionary<string, TipsItem> SrcTipsItem
        {
            get
            {
                return _srcTipsItem;
            }
            set
            {
                _srcTipsItem = value;
                if (_srcTipsItem != null)
                    Attribute_Loaded();
            }
        }

        public ClTipsItem()
        {
            InitializeComponent();
            // These codes are matched exactly against TipsItem.Lang when a row loads; an item
            // whose Lang is not one of the three codes shows no selection in its ComboBox.
            languageList = new List<Language>();
            languageList.Add(new Language() { Code = "zh-CN", Name = "简体中文", Image = "/VALRELIO.Workflow.Designer;component/images/dialogImages/flag_zh-cn.png" });
            languageList.Add(new Language() { Code = "zh-TW", Name = "繁體中文", Image = "/VALRELIO.Workflow.Designer;component/images/dialogImages/flag_zh-tw.png" });
            languageList.Add(new Language() { Code = "en", Name = "English", Image = "/VALRELIO.Workflow.Designer;component/images/dialogImages/flag_en-us.png" });
        }

        private void AttributeGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            SetDgAllComboBox(e);
        }

        private void SetDgAllComboBox(DataGridRowEventArgs e)
        {
            TipsItem tipsItem = e.Row.DataContext as TipsItem;

            // GetCellContent returns null for a row whose cell has no generated content yet, in
            // which case the ComboBox is left untouched.
            if (this.AttributeGrid.Columns[0] != null && this.AttributeGrid.Columns[0].GetCellContent(e.Row) != null)
            {
                var pComboBox = this.AttributeGrid.Columns[0].GetCellContent(e.Row).
                FindName("comLang") as ComboBox;

                if (pComboBox != null)
                {
                    // ItemsSource is set only once per ComboBox, but Tag and SelectedItem are
                    // reset on every row load, so a row shown for a different item points at that
                    // item.
                    if (pComboBox.ItemsSource == null)
                    {
                        pComboBox.ItemsSource = languageList;
                        pComboBox.DisplayMemberPath = "Name";
                    }

                    pComboBox.Tag = tipsItem;

                    if (tipsItem != null)
                        pComboBox.SelectedItem = languageList.FirstOrDefault(p => p.Code == tipsItem.Lang);
                }
            }
        }

        private void Attribute_Loaded()
        {
            if (this.SrcTipsItem == null)
                return;

            tempTipsList = new ObservableCollection<TipsItem>();
            tempTipsList.Clear();
            CloneTools.CopyCollection<TipsItem>(_srcTipsItem, ref tempTipsList);
            // From here the grid shows the working collection, so edits change it and not the
            // source dictionary.
            AttributeGrid.ItemsSource = tempTipsList;

            this.AttributeGrid.SelectedIndex = 0;
        }

        private void btnAddAttribute_Click(object sender, RoutedEventArgs e)
        {
            if (tempTipsList == null)
                return;

            TipsItem item = new TipsItem();
            // The current culture name may be a full name such as "en-US", which is not in the
            // language list, so the new row's ComboBox stays empty until a language is chosen.
            item.Lang = System.Globalization.CultureInfo.CurrentCulture.Name;
            item.Content = "";
            item.Topics = "";
            tempTipsList.Add(item);

            // Setting ItemsSource to null and back rebuilds the rows, so LoadingRow runs again and
            // every row's ComboBox is set up anew.
            this.AttributeGrid.ItemsSource = null;
            this.AttributeGrid.ItemsSource = tempTipsList;
            AttributeGrid.SelectedItem = item;
        }

        private void btnDeleteAttribute_Click(object sender, RoutedEventArgs e)
        {
            TipsItem nextSelectedItem = null;
            // The item after the selection is preferred, then the one before. With 3 items and
            // index 1 selected, item 2 is chosen; with index 2, item 1 is chosen; with a single
            // item at index 0, nothing is left to select.
            int lastIndex = AttributeGrid.SelectedIndex - 1;
            int nextIndex = AttributeGrid.SelectedIndex + 1;

            if (tempTipsList.Count > nextIndex)
            {
                nextSelectedItem = tempTipsList[nextIndex];
            }
            else if (tempTipsList.Count > lastIndex && lastIndex >= 0)
            {
                nextSelectedItem = tempTipsList[lastIndex];
            }

            TipsItem ad = this.AttributeGrid.SelectedItem as TipsItem;
            tempTipsList.Remove(ad);

            this.AttributeGrid.ItemsSource = null;
            this.AttributeGrid.ItemsSource = tempTipsList;

            AttributeGrid.SelectedItem = nextSelectedItem;

        }

        private void btnModifyContent_Click(object sender, RoutedEventArgs e)
        {
            TipsItem curItem = this.AttributeGrid.SelectedItem as TipsItem;
            if (curItem == null)
                return;

            DlgExpressionDialog dialog = new DlgExpressionDialog();

            dialog.ExpressValue = curItem.Content;
            dlgExpressionSetType = "content";

            dialog.DoBackValue += new DlgExpressionDialog.DoThingCallBack(dialog_DoBackValue);
            dialog.Show();
        }

        void dialog_DoBackValue(string value)
        {
            // The target row and field are read when the dialog calls back, so the value goes to
            // whichever row is selected at that moment.
            TipsItem ad = this.AttributeGrid.SelectedItem as TipsItem;
            if (dlgExpressionSetType == "topics")
            {
                ad.Topics = value;
            }
            else
            {
                ad.Content = value;
            }
            this.AttributeGrid.ItemsSource = null;
            this.AttributeGrid.ItemsSource = tempTipsList;

        }

        private void btnModifyTopics_Click(object sender, RoutedEventArgs e)
        {
            TipsItem curItem = this.AttributeGrid.SelectedItem as TipsItem;
            if (curItem == null)
                return;

            DlgExpressionDialog dialog = new DlgExpressionDialog();
            dialog.ExpressValue = curItem.Topics;
            dlgExpressionSetType = "topics";

            dialog.DoBackValue += new DlgExpressionDialog.DoThingCallBack(dialog_DoBackValue);
            dialog.Show();
        }

        private void comLang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox pComboBox = sender as ComboBox;
            Language selectedLanguage = pComboBox.SelectedItem as Language;
            // Tag holds the row's TipsItem, set in SetDgAllComboBox.
            TipsItem tipsItem = pComboBox.Tag as TipsItem;
            if (selectedLanguage != null && tipsItem != null)
            {
                tipsItem.Lang = selectedLanguage.Code;
            }
        }

        public void Save()
        {
            // Save does nothing before a source dictionary has been set.
            if (tempTipsList == null || SrcTipsItem == null)
                return;

            //清空原list
            SrcTipsItem.Clear();

            //把Item的Lang赋值给Item的Hotkeys的Lang
            foreach (TipsItem tipsItem in tempTipsList)
            {
                // Copies each item's language onto its hotkeys, so a language changed in the
                // ComboBox carries through to them.
                foreach (Hotkey hotkey in tipsItem.Hotkeys)
                {
                    hotkey.Lang = tipsItem.Lang;
                }
            }

            //添加新的list
            foreach (TipsItem item in tempTipsList)
            {
                // The dictionary was cleared above, so removed rows disappear from it. When two
                // items share a Lang, for example both "en", only the first one in the list is
                // kept.
                if (!SrcTipsItem.Keys.Contains(item.Lang))
                {
                    SrcTipsItem.Add(item.Lang, item);
                }
            }
        }

        private void AttributeGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is enabled only while at least one row is selected.
            this.btnDeleteAttribute.IsEnabled = this.AttributeGrid.SelectedItems.Count > 0 ? true : false;
        }

        private void AttributeGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // The delete handler ignores its arguments, so null is passed for both.
                this.btnDeleteAttribute_Click(null, null);          
            }
        }


    }
}
