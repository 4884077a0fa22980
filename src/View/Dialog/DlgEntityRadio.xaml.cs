/*
 * Dialog that lists entities in a grid, lets the user filter them by name or alias, and reports
 * the chosen one. On load it takes the list from EntityCache, or requests it once through
 * AppStaticWebRequest; AllEntitysList stores the result in the cache and makes display copies.
 * Choosing a row, by OK or by a double click detected from two quick left-button releases, builds
 * a Process.Entity from it, raises DoThing and closes the dialog with a true result.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Browser;
using VALRELIO.Workflow.Processes.Interface.WebRequestClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VALRELIO.Workflow.Chart;
using System.Collections.Generic;
using VALRELIO.Workflow.Designer.Parsers;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Designer.Control;
using VALRELIO.Workflow.Designer.Presenters;
using VALRELIO.Workflow.Designer.Views;
using VALRELIO.Workflow.Processes.Interface;
using VALRELIO.Workflow.Designer.Data;
using System.Linq;
using VALRELIO.Workflow.Designer.Control;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgEntityRadio : MyDlgChildWindow
    {

        /// <summary>
        /// Display copies of the cached entities with Alias defaulted to Name. Both the grid and
        /// the search read from this list.
        /// </summary>
        List<SimpleEntity> tempSimpleEntityLst = new List<SimpleEntity>();
        /// <summary>
        /// Position, in root-visual coordinates, of the last left-button release on a row. It is
        /// compared with the next release to detect a double click.
        /// </summary>
        Point upPoint = new Point(0, 0);
        /// <summary>
        /// Largest distance in pixels, on each axis, that two releases may be apart and still count
        /// as a double click.
        /// </summary>
        public const double DBClickPoint = 3;
        /// <summary>
        /// 鼠标时间
        /// </summary>
        DateTime clickTime;

        AppStaticWebRequest webRequest = null;




        public delegate void DoThingCallBack(VALRELIO.Workflow.Process.Entity entity);
        /// <summary>
        /// 用于查询到符合条件实体之后通知子页面来联动刷新页面
        /// </summary>
        public event DoThingCallBack DoThing;





        public DlgEntityRadio()
        {
            InitializeComponent();
            // Marks right-button presses on the dialog as handled so they go no further.
            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            this.Loaded += new RoutedEventHandler(DlgEntitySet_Loaded);
        }

        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void DlgEntitySet_Loaded(object sender, RoutedEventArgs e)
        {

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

        private void AllEntitysList(List<SimpleEntity> list)
        {
            // Caches the list so later openings skip the request. New SimpleEntity objects are
            // made so that defaulting the alias does not change the cached items.
            EntityCache.CacheSimpleEntityLst = list;
            tempSimpleEntityLst.Clear();

            foreach (var v in list)
            {
                SimpleEntity temp = new SimpleEntity();
                temp.Alias = v.Alias;
                temp.Name = v.Name;
                if (string.IsNullOrEmpty(temp.Alias))
                {
                    temp.Alias = temp.Name;
                }
                tempSimpleEntityLst.Add(temp);
            }
            // Clearing ItemsSource first forces the grid to rebind, even when the same list
            // instance is assigned again.
            entityGrid.ItemsSource = null;
            entityGrid.ItemsSource = tempSimpleEntityLst;
          
        }


      
        private void entityGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
           
            // Rows are recycled, so LoadingRow can fire more than once for the same row. Removing
            // the handler before adding it keeps a single handler per row.
            e.Row.MouseLeftButtonUp -= new MouseButtonEventHandler(Row_MouseLeftButtonUp);
            e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(Row_MouseLeftButtonUp);
             
        }
        private void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
           
            Point point1 = e.GetPosition(Application.Current.RootVisual);
           
            // Counts as a double click only when releases are under 300 ms apart and less than 3
            // pixels apart on both axes. For example, a release at (100,50) followed 200 ms later
            // by one at (101,52) adds the entity.
            if (DateTime.Now - clickTime < TimeSpan.FromMilliseconds(300) && Math.Abs(upPoint.X - point1.X) < DBClickPoint && Math.Abs(upPoint.Y - point1.Y) < DBClickPoint)
            {
                AddEntity();
            }
            upPoint = point1;
            clickTime = DateTime.Now;
            e.Handled = true;
        }
        private void AddEntity()
        {

            // With no selected row, a warning is shown and the dialog stays open.
            SimpleEntity select = entityGrid.SelectedItem as SimpleEntity;
            if (select == null)
            {
                MessageBoxWindow mes = new MessageBoxWindow("提示信息", "请选择要添加的实体！", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                mes.Show();
                ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, mes);
                return;
            }

            VALRELIO.Workflow.Process.Entity entity = new VALRELIO.Workflow.Process.Entity();
            entity.Ref = select.Name;
            entity.Alias = select.Alias;

            // DoThing runs before DialogResult is set. Subscribers receive the entity while the
            // dialog is still open.
            if (DoThing != null)
            {
                this.DoThing(entity);
            }
            this.DialogResult = true;
                 
       
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            AddEntity();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            string strName = txtName.Text;

            if (!string.IsNullOrEmpty(strName))
            {
                // Case-insensitive substring match on alias or name, so "ord" matches an alias of
                // "Order".
                List<SimpleEntity> listEntity = tempSimpleEntityLst.Where(Item => Item.Alias.ToLower().Contains(strName.ToLower()) || Item.Name.ToLower().Contains(strName.ToLower())).ToList();
                entityGrid.ItemsSource = null;
                entityGrid.ItemsSource = listEntity;
                return;
            }
            // An empty search text restores the full list.
            if (tempSimpleEntityLst != null)
            {
                entityGrid.ItemsSource = null;
                entityGrid.ItemsSource = tempSimpleEntityLst;
                return;
            }
            else
            {
                if (EntityCache.CacheSimpleEntityLst == null)
                {
                    AppStaticWebRequest request = new AppStaticWebRequest();
                    request.GetAllEntitysListNoPage(AllEntitysList);
                }
                else
                {
                    this.AllEntitysList(EntityCache.CacheSimpleEntityLst);
                }
               
                
            }

        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (Key.Escape == e.Key)
            {
                this.DialogResult = false;
            }
            else if (Key.Enter == e.Key)
            {
                // Enter runs the search. The null sender and arguments are not read by
                // btnFind_Click.
                btnFind_Click(null, null);
            }

        }
        bool isFind = false;
    }
}
