/*
 * Lets the user pick a UI page, and optionally one of its parameters, or write an expression
 * instead; the pick is returned through OkClicked. On load, the page list comes from UICache, or
 * the first time from a web request whose callback fills the cache. Selecting a page requests its
 * parameter list into the second grid. Each row click rebuilds Conditon's Name and Value with
 * DealWithUrl.GetFullUrl, and a second click near the same spot within 300 ms acts as OK. The
 * search box filters only the cached list, so it does nothing until the first load has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgUISet : MyDlgChildWindow
    {
        /// <summary>
        /// Largest gap in X or in Y between two mouse-ups that still counts as a double-click. The
        /// gap must be strictly below this value.
        /// </summary>
        private const double DBClickPoint = 3;
        /// <summary>
        /// Set when the list came from UICache, so that AllUIList does not store it again. Nothing
        /// sets it back to false.
        /// </summary>
        private bool isCacheData;//是否缓存数据
        /// <summary>
        /// Time of the last mouse-up on a page row. The next mouse-up is compared with it to detect
        /// a double-click within 300 ms.
        /// </summary>
        private DateTime dgUIClickTime;//界面列表的双击响应
        private DateTime dgParamClickTime;//参数的双击响应

        /// <summary>
        /// 用于UI传结果集
        /// </summary>
        public delegate void OkClickedDelegate(SimpleEntity uISimpleEntity, SimpleEntity uISimpleEntityParm);
        /// <summary>
        /// 用于UI传结果集时候的事件
        /// </summary>
        public event OkClickedDelegate OkClicked;

        #region 传条件结构集出去

        /// <summary>
        /// Row clicks overwrite Name and Value. OKButton_Click treats an empty Value, with no page
        /// row selected, as nothing chosen.
        /// </summary>
        private VALRELIO.Workflow.Process.Common.Condition _condition = new VALRELIO.Workflow.Process.Common.Condition("true");
        /// <summary>
        /// 用于给其他窗口传值用的
        /// </summary>
        public VALRELIO.Workflow.Process.Common.Condition Conditon
        {
            get { return _condition; }
            set { _condition = value; }
        }


        #endregion

        private Point dgUIPoint = new Point(0, 0);
        private Point dgParamPoint = new Point(0, 0);

        public DlgUISet()
        {
            InitializeComponent();

            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            Loaded += new RoutedEventHandler(DlgUISet_Loaded);
        }
        //屏蔽右键菜单
        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }



        //页面加载
        void DlgUISet_Loaded(object sender, RoutedEventArgs e)
        {
            LoadUI();
        }




        private void dgUI_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Removing before adding leaves one handler per row when LoadingRow fires again for a
            // reused row. Removing a handler that is not attached does nothing.
            e.Row.MouseLeftButtonUp -= new MouseButtonEventHandler(dgUI_MouseLeftButtonUp);
            e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(dgUI_MouseLeftButtonUp);
        }



        private void dgUI_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //动作
            SimpleEntity model = dgUI.SelectedItem as SimpleEntity;
            // A page click passes empty parameter name and alias. Element 0 becomes the condition
            // name and element 1 its value.
            string[] urls = DealWithUrl.GetFullUrl(model.URL,  model.Alias, "", "");
            Conditon.Name = urls[0];
            Conditon.Value = urls[1];

            Point currentPoint = e.GetPosition(Application.Current.RootVisual);
            // Example: a release at (100, 50) and another at (102, 51) 200 ms later fire OK. A
            // second release at (104, 50) does not, because 4 is not below 3.
            if ((DateTime.Now - this.dgUIClickTime < TimeSpan.FromMilliseconds(300))
                         && Math.Abs(dgUIPoint.X - currentPoint.X) < DBClickPoint
                         && Math.Abs(dgUIPoint.Y - currentPoint.Y) < DBClickPoint)
            {
                this.OKButton_Click(null, null);
            }

            dgUIPoint = currentPoint;
            dgUIClickTime = DateTime.Now;
            e.Handled = true;
        }

        private void dgParam_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.MouseLeftButtonUp -= new MouseButtonEventHandler(dgParam_MouseLeftButtonUp);
            e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(dgParam_MouseLeftButtonUp);
        }

        private void dgParam_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //动作
            SimpleEntity model = dgUI.SelectedItem as SimpleEntity;
            //动作集中的参数
            SimpleEntity modelParm = dgParam.SelectedItem as SimpleEntity;
            // With no page selected, nothing is built and the click is neither recorded for
            // double-click nor marked handled.
            if (model == null)
            {
                return;
            }
            // An unselected parameter contributes empty strings, which gives the same result as a
            // click in the page grid.
            string[] urls = DealWithUrl.GetFullUrl(model.URL, model.Alias, modelParm == null ? "" : modelParm.Name, modelParm == null ? "" : modelParm.Alias);
            Conditon.Name = urls[0];
            Conditon.Value = urls[1];

            Point currentPoint = e.GetPosition(Application.Current.RootVisual);
            if ((DateTime.Now - this.dgParamClickTime < TimeSpan.FromMilliseconds(300))
                         && Math.Abs(dgParamPoint.X - currentPoint.X) < DBClickPoint
                         && Math.Abs(dgParamPoint.Y - currentPoint.Y) < DBClickPoint)
            {
                this.OKButton_Click(null, null);
            }

            dgParamPoint = currentPoint;
            dgParamClickTime = DateTime.Now;
            e.Handled = true;
        }


        private void LoadUI()
        {
            // The first load fetches asynchronously and returns, and AllUIList then runs as the
            // callback. Later loads bind the cached list directly.
            if (UICache.CacheSimpleUILst == null)
            {
                AppStaticWebRequest worker = new AppStaticWebRequest();
                worker.GetAllPageListNoPage(AllUIList);
                return;
            }

            isCacheData = true;
            AllUIList(UICache.CacheSimpleUILst);
        }

        private void AllUIList(List<SimpleEntity> list)
        {
            if (list == null)
            {
                return;
            }

            // Empty aliases take the entry's name, so the search by Alias has text to match. Items
            // are changed in place, including items held in the cache.
            foreach (var item in list)
            {
                if (string.IsNullOrEmpty(item.Alias))
                {
                    item.Alias = item.Name;
                }
            }
            // Only a list fetched from the server is cached, since a cached list is already
            // stored.
            if (!isCacheData)
            {
                //简单界面模型
                UICache.CacheSimpleUILst = list;
            }
            dgUI.ItemsSource = list;
        }

        /// <summary>
        /// 确定选择条目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Either a condition value or a selected page is enough to go on. When both are
            // missing, a notice is shown and the dialog stays open.
            if (string.IsNullOrEmpty(Conditon.Value) && dgUI.SelectedItem==null)
            {
                Chart.MessageBoxWindow msg = new Chart.MessageBoxWindow("提示信息", "请选择要添加的UI项！", Chart.MessageBoxButtons.OK, Chart.MessageBoxIcon.Information, false);
                msg.Show();
                Chart.ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, msg);
                return;
            }

            // Both selections are passed as they stand, so either may be null, for example after
            // the expression dialog has cleared them.
            if (OkClicked != null)
            {
                //动作
                SimpleEntity model = dgUI.SelectedItem as SimpleEntity;
                //动作集中的参数
                SimpleEntity modelParm = dgParam.SelectedItem as SimpleEntity;
                OkClicked(model, modelParm);
            }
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
                return;
            }
            else if (e.Key == Key.Enter)
            {
                btnFind_Click(null, null);
            }
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            string findInfo = txtName.Text;
            // An empty search restores the full list through LoadUI.
            if (string.IsNullOrEmpty(findInfo))
            {
                LoadUI();
                return;
            }
            List<SimpleEntity> lst = UICache.CacheSimpleUILst;
            if (lst != null)
            {
                // Case-insensitive substring match on Name or Alias; for example, "ord" matches
                // "Order". The result is a new list, so the cache itself stays unfiltered.
                lst = lst.Where(item => item.Name.ToLower().Contains(findInfo.ToLower()) ||
                    item.Alias.ToLower().Contains(findInfo.ToLower())).ToList();

                // Clearing ItemsSource first makes the grid rebind from scratch.
                dgUI.ItemsSource = null;
                dgUI.ItemsSource = lst;
            }
        }

        private void dgUI_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SimpleEntity model = dgUI.SelectedItem as SimpleEntity;
            // A cleared selection raises this event with no item and makes no request.
            if (model != null)
            {
                AppStaticWebRequest worker = new AppStaticWebRequest();
                // The chosen page's parameter list arrives later, in AfterResponseAction.
                worker.GetPageStateByPageFullName(AfterResponseAction, model.Name, "");
            }
        }
        //返回动作
        private void AfterResponseAction(List<SimpleEntity> lst)
        {
            if (lst == null)
            {
                return;
            }

            foreach (var item in lst)
            {
                if (string.IsNullOrEmpty(item.Alias))
                {
                    item.Alias = item.Name;
                }
            }
            dgParam.ItemsSource = null;
            dgParam.ItemsSource = lst;
        }

        private void btnExpress_Click(object sender, RoutedEventArgs e)
        {
            DlgExpressionDialog dialogExpress = new DlgExpressionDialog();
            dialogExpress.DoBackValue += dialogExpress_DoBackValue;
            dialogExpress.SrcCondition = this.Conditon;
            dialogExpress.IsBtnName = true;
            dialogExpress.Show();
        }

        void dialogExpress_DoBackValue(string value)
        {
            // When the condition holds a value after the expression dialog reports back, both
            // selections are cleared, so OkClicked receives nulls in place of the earlier rows.
            // The value argument is not read.
            if (!string.IsNullOrEmpty(Conditon.Value))
            {
                dgUI.SelectedIndex = -1;
                dgParam.SelectedIndex = -1;
            }
        }

    }
}
