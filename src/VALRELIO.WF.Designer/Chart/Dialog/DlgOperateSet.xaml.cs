/*
 * Offers a fixed grid of seven workflow operations and hands the chosen ones to whoever subscribes
 * to Doback. The user either ticks rows (or the select-all box) and presses OK, which returns
 * every ticked row, or double-clicks a row, which returns only that row. Both paths build new
 * KeyValue objects carrying Name and Value, raise Doback, and close with a true result. An OK with
 * nothing ticked shows a notice instead. Double clicks are detected from the timing and position
 * of successive left-button releases on grid rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Chart;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// DlgOperateSet的类
    /// @说明:操作选项设置
    /// @版本:1.0
    /// @创建时间:2012-12-03
    /// </summary>
    public partial class DlgOperateSet : MyDlgChildWindow
    {
        /// <summary>
        /// DlgOperateSet
        /// </summary>
        public delegate void DoCallBack(List<KeyValue> keyValueLst);

        /// <summary>
        /// Raised with the chosen operations just before the dialog closes; it may have no
        /// subscribers.
        /// </summary>
        public event DoCallBack Doback;

        /// <summary>
        /// Largest distance, on each axis, between two releases for them to count as one double
        /// click.
        /// </summary>
        public const double DBClickPoint = 3;//设置上次选择距离
        /// <summary>
        /// Time of the previous row release. Until the first click it holds the default DateTime,
        /// so the first click can never pass the 300 ms test.
        /// </summary>
        private DateTime clickTime;//上次选择时间(效验)
        private Point upPoint = new Point(0, 0);//记录上次鼠标弹起位置

        public DlgOperateSet()
        {
            InitializeComponent();

            //屏蔽鼠标右击
            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            //事件绑定
            this.Loaded += new RoutedEventHandler(DlgOperateSet_Loaded);
        }

        /// <summary>
        /// CloseRightKey
        /// </summary>
        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            // Handling the event keeps the default right-click menu from appearing over the
            // dialog.
            e.Handled = true;
        }

        /// <summary>
        /// DlgOperateSet_Loaded
        /// </summary>
        private void DlgOperateSet_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing the source first makes the grid rebuild from a fresh list on each load.
            dgOperate.ItemsSource = null;
            dgOperate.ItemsSource = GetDtaSource();
            dgOperate.SelectedIndex = 0;
        }

        /// <summary>
        /// dgOperate_LoadingRow
        /// </summary>
        private void dgOperate_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // LoadingRow can fire again for a reused row, so removing the handler first keeps it
            // attached only once.
            e.Row.MouseLeftButtonUp -= new MouseButtonEventHandler(Row_MouseLeftButtonUp);
            e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(Row_MouseLeftButtonUp);
        }

        /// <summary>
        /// Row_MouseLeftButtonUp
        /// </summary>
        private void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //获取鼠标点击位置
            Point currentPoint = e.GetPosition(Application.Current.RootVisual);
            // Example: releases 200 ms apart at (100,50) and (102,51) differ by 2 and 1, both
            // under 3, so they count as a double click. Releases 400 ms apart, or exactly 3 units
            // apart on one axis, do not.
            if (DateTime.Now - clickTime < TimeSpan.FromMilliseconds(300) &&
                Math.Abs(upPoint.X - currentPoint.X) < DBClickPoint &&
                Math.Abs(upPoint.Y - currentPoint.Y) < DBClickPoint)
            {
                DbclickBackData();
            }

            // The current release becomes the reference for the next one, whether or not it
            // completed a double click.
            upPoint = currentPoint;
            clickTime = DateTime.Now;

            e.Handled = true;
        }

        #region 基本操作

        /// <summary>
        /// 查询初始化数据
        /// </summary>
        private ObservableCollection<KeyValue> GetDtaSource()
        {
            // Each call builds new items with IsChecked false, so every load starts unticked. Name
            // is the shown label and Value the code handed back.
            ObservableCollection<KeyValue> temp = new ObservableCollection<KeyValue>();
            temp.Add(new KeyValue() { IsChecked = false, Name = "流转", Value = "advance" });
            temp.Add(new KeyValue() { IsChecked = false, Name = "回退", Value = "back" });
            temp.Add(new KeyValue() { IsChecked = false, Name = "转发", Value = "trans" });
            temp.Add(new KeyValue() { IsChecked = false, Name = "申请中止", Value = "abort" });
            temp.Add(new KeyValue() { IsChecked = false, Name = "完成", Value = "finish" });
            temp.Add(new KeyValue() { IsChecked = false, Name = "直接中止", Value = "reAbort" });
            temp.Add(new KeyValue() { IsChecked = false, Name = "直接激活", Value = "rePlay" });
            return temp;

           
        }

        /// <summary>
        /// DbclickBackData
        /// </summary>
        private void DbclickBackData()
        {
            // A double click returns only the selected row, as a one-item list, and ignores the
            // tick boxes.
            KeyValue selectkv = dgOperate.SelectedItem as KeyValue;
            if (selectkv != null)
            {
                KeyValue kv = new KeyValue();
                kv.Name = selectkv.Name;
                kv.Value = selectkv.Value;
                List<KeyValue> keyValueLst = new List<KeyValue>();
                keyValueLst.Add(kv);
                operateEvent(keyValueLst);
            }
        }

        /// <summary>
        /// 操作回传事件
        /// </summary>
        private void operateEvent(List<KeyValue> backLst)
        {
            if (Doback != null)
            {
                Doback(backLst);
            }
            // The dialog closes even when nothing subscribed to Doback.
            this.DialogResult = true;
        }

        /// <summary>
        /// CBAll_Click
        /// </summary>
        private void CBAll_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<KeyValue> temp = dgOperate.ItemsSource as ObservableCollection<KeyValue>;
            if (temp == null || temp.Count <= 0) return;

            foreach (var item in temp)
            {
                // Every row is set to the select-all box's state, ticking or unticking all seven.
                if (CBAll.IsChecked.Value)
                    item.IsChecked = true;
                else
                    item.IsChecked = false;
            }
        }

        /// <summary>
        /// OK按钮
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            List<KeyValue> backLst = GetBackData();
            // A null or empty result means there is no grid data or nothing is ticked. The dialog
            // then stays open and shows a notice.
            if (backLst == null || backLst.Count <= 0)
            {
                MessageBoxWindow win = new MessageBoxWindow("提示信息", "请选择要添加的操作选项！", MessageBoxButtons.OK, MessageBoxIcon.Info, false, null);
                win.Show();
                // The notice's overlay targets the parent window when CurrentWinInfo holds one,
                // and the nested unit window otherwise.
                ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ?
                    CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, win);
                return;
            }
            operateEvent(backLst);
        }

        private List<KeyValue> GetBackData()
        {
            ObservableCollection<KeyValue> temp = dgOperate.ItemsSource as ObservableCollection<KeyValue>;
            if (temp == null || temp.Count <= 0) return null;

            List<KeyValue> backLst = new List<KeyValue>();
            KeyValue kv;

            foreach (var item in temp)
            {
                if (item.IsChecked)
                {
                    // New copies are returned, so the caller does not hold the grid's own items.
                    kv = new KeyValue();
                    kv.Name = item.Name;
                    kv.Value = item.Value;
                    backLst.Add(kv);
                }
            }

            return backLst;
        }


        /// <summary>
        /// 取消按钮
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without raising Doback.
            this.DialogResult = false;
        }

        /// <summary>
        /// ESC退出
        /// </summary>
        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape acts like Cancel.
                this.DialogResult = false;
            }
        }
        #endregion
    }
}
