/*
 * Lists all entities with checkboxes and writes the chosen ones into the caller's srcEntitylst as
 * EntityExpand items. The list comes from EntityCache when it is filled. Otherwise it comes from
 * an AppStaticWebRequest call whose callback also fills the cache. Each entity is wrapped
 * unchecked in a TempSimpleEntity. The user can filter by name, check all visible rows,
 * double-click a row to add that entity and close, or press OK to replace srcEntitylst with every
 * checked entity. Both closing paths raise OkClicked before setting DialogResult to true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using VALRELIO.Workflow.Chart;
using System.IO.IsolatedStorage;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;  
using System.Linq;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Biz.Processes.JsonDataType;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;



namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 实体列表 
    /// </summary>
    public partial class DlgEntityCheck : MyDlgChildWindow
    {
        #region 公共变量
        /// <summary>
        /// Largest distance in pixels, per axis, between two releases for them to count as one
        /// double click.
        /// </summary>
        public const double DBClickPoint = 3.0;
        #endregion

        #region 私有成员

        /// <summary>
        /// 点击时间
        /// </summary>
        private DateTime clickTime;

        private AppStaticWebRequest webRequest;
        private List<TempSimpleEntity> tempSimpleEntityLst;
        private bool isFind;
        #endregion

        #region 属性

        /// <summary>
        /// 包含所有实体的实体列表数据源
        /// </summary>
        public ObservableCollection<EntityExpand> srcEntitylst { get; set; }

        /// <summary>
        /// 当前鼠标放开点
        /// </summary>
        private Point upPoint = new Point(0, 0);
        #endregion

        public DlgEntityCheck()
        {
            InitializeComponent();
            // Marking right presses as handled suppresses the default Silverlight context menu on
            // the dialog.
            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            this.Loaded += new RoutedEventHandler(DlgEntitySet_Loaded);
           
        }

        #region 事件处理

        public event EventHandler OkClicked;

        /// <summary>
        /// 屏蔽右击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// 加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DlgEntitySet_Loaded(object sender, RoutedEventArgs e)
        {
            // Uses the shared cache when it is filled; otherwise the request is given
            // AllEntitysList as its callback.
            if (EntityCache.CacheSimpleEntityLst == null)
            {
                AppStaticWebRequest request = new AppStaticWebRequest();
                request.GetAllEntitysListNoPage(AllEntitysList);
            }
            else
            {
                AllEntitysList(EntityCache.CacheSimpleEntityLst);
            }
        }
        /// <summary>
        /// Stores the list in the shared cache and fills each empty alias with the name, which
        /// edits the cached objects themselves. It builds a new wrapper list each time, so earlier
        /// check marks are lost.
        /// </summary>
        private void AllEntitysList(List<SimpleEntity> list)
        {
            EntityCache.CacheSimpleEntityLst = list;
            tempSimpleEntityLst = new List<TempSimpleEntity>();
            tempSimpleEntityLst.Clear();
            foreach (var item in list)
            {
                if (string.IsNullOrEmpty(item.Alias))
                {
                    item.Alias = item.Name;
                }
                TempSimpleEntity tempentity = new TempSimpleEntity();
                tempentity.IsChecked = false;
                tempentity.EntityModel = item;
                tempSimpleEntityLst.Add(tempentity);
            }

            // While isFind is set, the wrappers are rebuilt but the grid keeps its current source.
            if (isFind)
            {
                return;
            }
            // Clearing ItemsSource first makes the grid rebind even when the same list instance is
            // assigned again.
            entityGrid.ItemsSource = null;
            entityGrid.ItemsSource = tempSimpleEntityLst;
        }
        private void entityGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Removing before adding keeps a reused row from getting the handler twice.
            e.Row.MouseLeftButtonUp -= new MouseButtonEventHandler(Row_MouseLeftButtonUp);
            e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(Row_MouseLeftButtonUp);
        }
        /// <summary>
        /// 鼠标左键放开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point Point = e.GetPosition(Application.Current.RootVisual);
            // Example: a second release 200 ms after the first and 2 px away on both axes counts
            // as a double click, while 300 ms or 3 px does not.
            if ((DateTime.Now - clickTime < TimeSpan.FromMilliseconds(300)) &&
                (Math.Abs(upPoint.X - Point.X) < DBClickPoint) &&
                (Math.Abs(upPoint.Y - Point.Y) < DBClickPoint))
            {
                AddEntity();
            }

            // Position and time are stored after every release, so a third quick click is compared
            // with the second.
            upPoint = Point;
            clickTime = DateTime.Now;
            e.Handled = true;
        }

        /// <summary>
        /// 添加双击实体
        /// </summary>
        private void AddEntity()
        {
            // Uses the grid's selected row and ignores checkboxes. Nothing happens when no row is
            // selected.
            TempSimpleEntity rowValue = entityGrid.SelectedItem as TempSimpleEntity;
            if (rowValue == null)
            {
                return;
            }
            EntityExpand model = new EntityExpand();
            model.Entity = new Entity();
            model.IsSelf = true;
            model.Entity.Ref = rowValue.EntityModel.Name;
            model.Entity.Alias = rowValue.EntityModel.Alias;
            // Appends without clearing, unlike OK, so entries already in srcEntitylst stay.
            this.srcEntitylst.Add(model);
            if (this.OkClicked != null)
            {
                this.OkClicked(this, new EventArgs());
            }
            // Setting DialogResult closes the ChildWindow.
            this.DialogResult = true;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (tempSimpleEntityLst != null && this.srcEntitylst != null)
            {
                // OK replaces the caller's whole list with every checked wrapper, including
                // checked rows hidden by the current filter.
                this.srcEntitylst.Clear();
                foreach (var item in tempSimpleEntityLst)
                {
                    if (item.IsChecked)
                    {
                        EntityExpand model = new EntityExpand();
                        model.Entity = new Entity();
                        model.IsSelf = true;
                        model.Entity.Ref = item.EntityModel.Name;
                        model.Entity.Alias = item.EntityModel.Alias;
                        this.srcEntitylst.Add(model);
                    }
                }
            }
            // With nothing chosen, a warning is shown and the dialog stays open. If the list never
            // loaded, srcEntitylst keeps its earlier content and may pass this check.
            if (this.srcEntitylst == null ||
                this.srcEntitylst.Count <= 0)
            {
                MessageBoxWindow messageBoxWindow = new MessageBoxWindow("错误信息", "请选择要添加的数据！", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                messageBoxWindow.Show();
                ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, messageBoxWindow);
                return;
            }

            if (this.OkClicked != null)
            {
                this.OkClicked(this, new EventArgs());
            }
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CBAll_Click(object sender, RoutedEventArgs e)
        {
            if (tempSimpleEntityLst == null)
            {
                return;
            }
            // Acts on the grid's current source, so with a filter active only the visible rows
            // change. The wrappers are shared, so these marks still count on OK.
            List<TempSimpleEntity> tempSimpleEntityLst1 = entityGrid.ItemsSource as List<TempSimpleEntity>;
            if (tempSimpleEntityLst1 != null && tempSimpleEntityLst1.Count > 0)
            {
                if (CBAll.IsChecked.Value)
                {
                    foreach (var item in tempSimpleEntityLst1)
                    {
                        item.IsChecked = true;
                    }
                }
                else
                {
                    foreach (var item in tempSimpleEntityLst1)
                    {
                        item.IsChecked = false;
                    }
                }
            }
        }
        /// <summary>
        /// 按名称查询实体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            string strName = this.txtName.Text;
            if (!string.IsNullOrEmpty(strName) && tempSimpleEntityLst != null)
            {
                // Case-insensitive substring match on alias or name; for example, "ord" matches an
                // alias "Order".
                List<TempSimpleEntity> entitynew = (from Item in tempSimpleEntityLst
                                                    where Item.EntityModel.Alias.ToLower().Contains(strName.ToLower()) || Item.EntityModel.Name.ToLower().Contains(strName.ToLower())
                                                    select Item).ToList();
                entityGrid.ItemsSource = null;
                entityGrid.ItemsSource = entitynew;
            }
            else
            {
                // Empty search text restores the full list, or loads it first if it never arrived.
                if (tempSimpleEntityLst != null)
                {
                    entityGrid.ItemsSource = null;
                    entityGrid.ItemsSource = tempSimpleEntityLst;
                }
                else
                {
                    if (EntityCache.CacheSimpleEntityLst == null)
                    {
                        AppStaticWebRequest request1 = new AppStaticWebRequest();
                        request1.GetAllEntitysListNoPage(AllEntitysList);
                    }
                    else
                    {
                        AllEntitysList(EntityCache.CacheSimpleEntityLst);
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// 应用页面的KeyUp事件
        /// </summary>
        /// <param name="sender">事件的发送者</param>
        /// <param name="e">key event arguments</param>
        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) this.DialogResult = false;
            // Enter runs the search with null arguments, which btnFind_Click does not read.
            if (e.Key == Key.Enter) this.btnFind_Click(null, null);
        }
    }
}
