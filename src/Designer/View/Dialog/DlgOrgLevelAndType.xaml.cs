/*
 * Shows a searchable grid of organisation entries fetched for the dialog's Kind and returns the
 * chosen entry as an expression name/value pair. The load callback stores the full result in
 * SourceLst, and the search button filters that list. A row double-click or the OK button copies
 * the selected row's FullName and FullID into ExpressionKeyValue, passes them on through
 * OperateDoBackExpression and then closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgOrgLevelAndType : MyExpressChildWindow
    {
        /// <summary>
        /// Largest distance in pixels, on each axis, between two releases that still counts as a
        /// double-click.
        /// </summary>
        const double DBClickPoint = 3;
        Point upPoint = new Point(0, 0);
        /// <summary>
        /// Full unfiltered result of the last fetch. It stays null until the request returns, and
        /// until then a search does nothing.
        /// </summary>
        OrgResult[] SourceLst;
        DateTime clickTime;

        public DlgOrgLevelAndType()
        {
            InitializeComponent();

            // Right clicks are marked handled so they go no further than this window.
            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            this.Loaded += new RoutedEventHandler(GetOrgChildren_Loaded);
        }

        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        #region 加载 查询部门 岗位 级别
        private void GetOrgChildren_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = TemplateParamType.GetNameByValue(Kind);

            AppStaticWebRequest request=new AppStaticWebRequest();
            // The request is asynchronous, so the grid is filled only when AfterGetOrgChildren
            // runs.
            request.GetOrgChildren(AfterGetOrgChildren, Kind, "org");
        }

        private void AfterGetOrgChildren(OrgResult[] list)
        {
            SourceLst = list;
            // Clearing ItemsSource first makes the grid rebind even when the same array is
            // assigned again.
            dgOrg.ItemsSource = null;
            dgOrg.ItemsSource = SourceLst;
            dgOrg.SelectedIndex = 0;
        }

        #endregion

        #region 查询按钮
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            if (SourceLst == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(txtName.Text))
            {
                dgOrg.ItemsSource = null;
                dgOrg.ItemsSource = SourceLst;
                dgOrg.SelectedIndex = 0;
            }
            else
            {
                // Case-insensitive substring match on either FullName or FullID; for example "sal"
                // matches an entry whose FullName contains "Sales".
                List<OrgResult> tmpLst = SourceLst.Where(item => item.FullName.ToLower().Contains(txtName.Text.ToLower()) || item.FullID.ToLower().Contains(txtName.Text.ToLower())).ToList();
                dgOrg.ItemsSource = null;
                dgOrg.ItemsSource = tmpLst;
                dgOrg.SelectedIndex = 0;
            }
        }

        #endregion

        #region 数据源加载到 数据控件后
        private void dgOrg_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Removing the handler before adding it keeps a recycled row from getting it twice.
            e.Row.MouseLeftButtonUp -= new MouseButtonEventHandler(Row_MouseLeftButtonUp);
            e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(Row_MouseLeftButtonUp);
        }

        void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point currentPoint = (e as MouseEventArgs).GetPosition(Application.Current.RootVisual);
            // This release counts as a double-click when it comes under 300 ms after the previous
            // release and within 3 pixels on both axes. For example, releases at (100,50) and then
            // (102,51) 200 ms later confirm the dialog.
            if (DateTime.Now - clickTime < TimeSpan.FromMilliseconds(300) && Math.Abs(this.upPoint.X - currentPoint.X) < DBClickPoint && Math.Abs(this.upPoint.Y - currentPoint.Y) < DBClickPoint)
            {
                OKButton_Click(null, null);
            }
            this.upPoint = currentPoint;
            clickTime = DateTime.Now;
            e.Handled = true;
        }

        #endregion

        # region 
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            OrgResult selectItem = dgOrg.SelectedItem as OrgResult;
            // With no selection the dialog simply stays open.
            if (selectItem == null)
            {
                return;
            }

            ExpressionKeyValue.Name = selectItem.FullName;
            ExpressionKeyValue.Value = selectItem.FullID;

            OperateDoBackExpression();

            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
            else if (e.Key == Key.Enter)
            {
                // Enter runs the search, not the OK action.
                btnFind_Click(null, null);
            }
        }
        #endregion
    }
}
