/*
 * Shows the Task entity's properties whose names begin with "Expand" in a grid, and hands the
 * chosen one to whoever handles DoBack. When the window loads it asks for the properties of
 * "VALRELIO.Workflow.Tasks.Task", filters the reply into lst and binds the grid to it. The user
 * confirms a choice either with OK, which needs a selected row, or by double-clicking a row; the
 * double click is detected by hand from two button-up events. Both paths raise DoBack before
 * closing with DialogResult true. Cancel and Escape close with false without raising DoBack.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Chart;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgTaskAttributeSelect : MyExpressChildWindow
    {
        /// <summary>
        /// Raised with the chosen property when the user confirms by OK or by double click; nothing
        /// is raised on cancel.
        /// </summary>
        public delegate void DoCallBack(SimpleEntity entity);
        public event DoCallBack DoBack;

        /// <summary>
        /// Largest distance on each axis, in root-visual coordinates, between two button-up points
        /// that still counts as the same spot for a double click.
        /// </summary>
        public const double DBClickPoint = 3;
        /// <summary>
        /// Position and time of the previous left-button-up on any row; together they let
        /// Row_MouseLeftButtonUp recognise a second click.
        /// </summary>
        private DateTime clickTime;
        private Point upPoint = new Point(0, 0);

        /// <summary>
        /// Filtered list the grid is bound to; SpellDataSource empties and refills this same
        /// instance.
        /// </summary>
        private List<SimpleEntity> lst = new List<SimpleEntity>();

        public DlgTaskAttributeSelect()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DlgTaskAttributeSelect_Loaded);
        }

        private void DlgTaskAttributeSelect_Loaded(object sender, RoutedEventArgs e)
        {
            AppStaticWebRequest web = new AppStaticWebRequest();
            //加载第一层实体对象的属性数据
            web.GetPropertyByEntityFullName(SetFirstEntityPropertyTvitem, "VALRELIO.Workflow.Tasks.Task", "");
        }

        private void SetFirstEntityPropertyTvitem(List<SimpleEntity> list)
        {
            // Filtering happens before binding, so the grid sees only the "Expand" properties.
            SpellDataSource(list);
            this.dgTaskAttribute.ItemsSource = lst;
        }

        /// <summary>
        ///  筛选以"Expand"为开头的属性
        /// </summary>
        /// <param name="list"></param>
        private void SpellDataSource(List<SimpleEntity> list)
        {
            lst.Clear();
            if (list != null && list.Count > 0)
            {
                foreach (SimpleEntity s in list)
                {
                    // Names under six characters can't hold the prefix and are skipped, which also
                    // keeps Substring in range. Example: "ExpandOwner" gives "Expand" and is kept;
                    // "EXPANDx" also matches because both sides are lowercased; "Exp" is dropped.
                    if (s.Name != null && s.Name.Length >= 6)
                    {
                        string sPx = s.Name == null ? "" : s.Name.Substring(0, 6);
                        if (sPx.ToLower() == "Expand".ToLower())
                        {
                            lst.Add(s);
                        }
                    }
                }
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            SimpleEntity sDest = dgTaskAttribute.SelectedItem as SimpleEntity;
            if (sDest == null)
            {
                // With no row selected, the dialog stays open and only a notice is shown.
                MessageBoxWindow messageWindow = new MessageBoxWindow("提示信息", "请选择要添加的选项！", MessageBoxButtons.OK, MessageBoxIcon.Information);
                messageWindow.Show();
                ChildWindowOverlay.HideChildWindowOverlay((CurrentWinInfo.CurrentParentWindow != null) ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, messageWindow);
                return;
            }

            if (DoBack != null)
            {
                DoBack(sDest);
            }

            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    this.DialogResult = false;
                    break;
            }
        }

        private void dgTaskAttribute_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Rows can be loaded more than once, so the handler is removed before it is added,
            // keeping one subscription per row; removing a handler that isn't attached does
            // nothing.
            e.Row.MouseLeftButtonUp -= new MouseButtonEventHandler(Row_MouseLeftButtonUp);
            e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(Row_MouseLeftButtonUp);
        }


        private void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            #region 双击实体属性，则添加到左边的结果
            Point movePoint = e.GetPosition(Application.Current.RootVisual);
            // Counts as a double click when the previous button-up was under 300 ms ago and the
            // pointer moved less than DBClickPoint on both axes. Example: ups at (100,50) and then
            // at (102,51) 200 ms later give deltas of 2 and 1, both under 3, so the row is taken;
            // ups at (100,50) and (104,50) are not.
            if ((DateTime.Now - clickTime < TimeSpan.FromMilliseconds(300)) && Math.Abs(upPoint.X - movePoint.X) < DBClickPoint && Math.Abs(upPoint.Y - movePoint.Y) < DBClickPoint)
            {
                SimpleEntity sDest = dgTaskAttribute.SelectedItem as SimpleEntity;
                if (sDest != null)
                {
                    if (DoBack != null)
                    {
                        DoBack(sDest);
                    }

                    this.DialogResult = true;
                }
            }
            #endregion

            // Recorded on every button-up, including the one that completed a double click, so the
            // next click is compared against this one.
            upPoint = movePoint;
            clickTime = DateTime.Now;
            // Marks the event handled so it doesn't bubble further.
            e.Handled = true;
        }
    }
}
