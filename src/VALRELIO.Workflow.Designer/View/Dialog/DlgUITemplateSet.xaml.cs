/*
 * Lets the user pick a UI template of the type held in UITemplateType, or write an expression, and
 * returns the chosen TemplateResult through OkClicked. UITemplateType must be set before the
 * dialog loads. Each load requests the module's templates of that type, stores the response in
 * UITemplateCache, then binds it. Clicking a row turns the template's content into Conditon.Value,
 * and a second click near the same spot within 300 ms acts as OK. Search filters whatever
 * UITemplateCache last received, which any instance may have replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgUITemplateSet : MyDlgChildWindow
    {
        /// <summary>
        /// A second click counts as a double-click only if it lands less than this distance from
        /// the first in both X and Y.
        /// </summary>
        public const double DBClickPoint = 3;
        private DateTime clickTime;//控件的双击响应

        /// <summary>
        /// 模板用途类型
        /// </summary>
        public string UITemplateType
        {
            get;
            set;
        }

        private Point upPoint = new Point(0, 0);

        /// <summary>
        /// 用于UI传结果集
        /// </summary>
        public delegate void OkClickedDelegate(TemplateResult model);
        /// <summary>
        /// 用于UI传结果集时候的事件
        /// </summary>
        public event OkClickedDelegate OkClicked;

        #region 传条件结构集出去

        /// <summary>
        /// Row clicks replace Name and Value, and the expression dialog receives this object as its
        /// source condition.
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


        public DlgUITemplateSet()
        {
            InitializeComponent();

            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            Loaded += new RoutedEventHandler(DlgUITemplateSet_Loaded);
        }
        //屏蔽右键菜单
        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }



        //页面加载
        void DlgUITemplateSet_Loaded(object sender, RoutedEventArgs e)
        {
            LoadUITempate();
        }

        private void LoadUITempate()
        {
            // Without a template type, no request is made and the grid keeps its current contents.
            if (string.IsNullOrEmpty(UITemplateType))
            {
                return;
            }

            string uiType = UITemplateType;

            AppStaticWebRequest worker = new AppStaticWebRequest();
            // The response arrives asynchronously in AfterResponseActionTemplate.
            worker.GetTemplateList(AfterResponseActionTemplate, AppStatic.ModuleFullCode, uiType, true);

        }

        /// <summary>
        /// 做模板的异步返回
        /// </summary>
        /// <param name="list"></param>
        private void AfterResponseActionTemplate(List<TemplateResult> list)
        {
            // Every response replaces the shared cache, even a null response, so later searches
            // filter the latest load.
            UITemplateCache.CacheUITemplateLst = list;
            dgUITemplate.ItemsSource = null;
            dgUITemplate.ItemsSource = list;
        }

        private void dgUITemplate_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Removing before adding keeps a single handler per row when rows load again.
            e.Row.MouseLeftButtonUp -= new MouseButtonEventHandler(Row_MouseLeftButtonUp);
            e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(Row_MouseLeftButtonUp);
        }

        private void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TemplateResult model = dgUITemplate.SelectedItem as TemplateResult;
            Conditon.Name = model.Name;
            // Every single quote at each end is removed, so "'a=1'" becomes "a=1" and "''x''"
            // becomes "x", while quotes inside are kept. The result then passes through
            // SpellUrlData and then SpellUrlByRules.
            string tempS = model.Content;

            //处理两边的 '
            tempS = tempS.TrimEnd('\'');
            tempS = tempS.TrimStart('\'');

            tempS = DealWithUrl.SpellUrlData(tempS);
            tempS = DealWithUrl.SpellUrlByRules(tempS);
            Conditon.Value = tempS;
           

            Point currentPoint = e.GetPosition(Application.Current.RootVisual);
            // Example: releases at (100, 50) and then (102, 52) 250 ms later fire OK. A gap of 3
            // or more in either axis, or 300 ms or more in time, does not.
            if ((DateTime.Now - this.clickTime < TimeSpan.FromMilliseconds(300))
                         && Math.Abs(upPoint.X - currentPoint.X) < DBClickPoint
                         && Math.Abs(upPoint.Y - currentPoint.Y) < DBClickPoint)
            {
                this.OKButton_Click(this, null);
            }

            // The position and time are recorded after the test, so the next release is compared
            // with this one.
            upPoint = currentPoint;
            clickTime = DateTime.Now;
            e.Handled = true;
        }

        /// <summary>
        /// 确定选择条目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Goes on when the condition has a value or a template row is selected. Otherwise a
            // notice is shown and the dialog stays open.
            if (string.IsNullOrEmpty(Conditon.Value) && dgUITemplate.SelectedItem == null)
            {
                Chart.MessageBoxWindow msg = new Chart.MessageBoxWindow("提示信息", "请选择要添加的UI模板！", Chart.MessageBoxButtons.OK, Chart.MessageBoxIcon.Information, false);
                msg.Show();
                Chart.ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, msg);
                return;
            }

            if (OkClicked != null)
            {
                // The selected template is null when the expression dialog has cleared the
                // selection.
                OkClicked(dgUITemplate.SelectedItem as TemplateResult);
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
                // Enter runs the search instead of confirming.
                btnFind_Click(null, null);
            }
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            string findInfo = txtName.Text;
            // An empty search reloads from the server instead of rebinding the cache.
            if (string.IsNullOrEmpty(findInfo))
            {
                LoadUITempate();
                return;
            }
            List<TemplateResult> lst = UITemplateCache.CacheUITemplateLst;
            if (lst != null)
            {
                // Case-insensitive match on Name or Content. When the cache is null, lst stays
                // null and the grid below is emptied.
                lst = lst.Where(item => item.Name.ToLower().Contains(findInfo.ToLower()) ||
                    item.Content.ToLower().Contains(findInfo.ToLower())).ToList();
            }

            dgUITemplate.ItemsSource = null;
            dgUITemplate.ItemsSource = lst;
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
            // A value left in the condition clears the template selection, so OkClicked then
            // receives null. The value argument is not read.
            if (!string.IsNullOrEmpty(Conditon.Value))
            {
                dgUITemplate.SelectedIndex = -1;
            }
        }

    }
}
