/*
 * Lets the user choose a process by browsing a catalog tree that loads its children on demand,
 * alongside a paged grid of the processes under the selected node. On load, GettvCatalogInfo(null)
 * asks for the root nodes, and GetCatalog adds each node it receives under the node held in the
 * shared parentNode field, or at the tree root when that field is null. Selecting a tree node
 * requests the first page of processes for that node's FullCode. GetProcess fills the grid and,
 * once per selection, sizes the pager, and a page change requests that page again. A row click
 * writes the process into SrcConditon, so SrcConditon must be assigned before any row click or OK.
 * A double-click or OK raises DoThing with the selected process and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Designer.Common;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgCallActivitySet : MyDlgChildWindow
    {
        /// <summary>
        /// Largest distance allowed on each axis between two row clicks for them to count as a
        /// double-click, together with the 300 ms window.
        /// </summary>
        public const Double DBClickPoint = 3;
        /// <summary>
        /// Position and time of the previous row click, compared against the next click in
        /// Row_MouseLeftButtonUp.
        /// </summary>
        private Point upPoint = new Point(0, 0);
        private DateTime clickTime;
        /// <summary>
        /// Node under which GetCatalog adds the next batch of results; null means the tree root.
        /// </summary>
        private TreeViewItem parentNode;
        ObservableCollection<ProcessEntity> obsProcessEntity;
        ModuleTreeResult selCatalogTreeType;
        /// <summary>
        /// Used both as the query page size and as the pager's page size, so the two stay in step.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Placeholder list of indexes, one per process, that only drives the pager's page count;
        /// set back to null on each tree selection so GetProcess rebuilds it.
        /// </summary>
        List<int> itemCount;

        private Condition _condition;
        public Condition SrcConditon
        {
            set { this._condition = value; }
            get { return this._condition; }
        }

        /// <summary>
        /// Raised from OKButton_Click with the selected row, which is null when only an expression
        /// value was entered.
        /// </summary>
        public event DoThingCallBack DoThing;

        public delegate void DoThingCallBack(ProcessEntity result);

        public DlgCallActivitySet()
        {
            InitializeComponent();
            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            this.Loaded += new RoutedEventHandler(DlgCallActivitySet_Loaded);
        }

        // 右键需求不论鼠标在控件的哪个位置
        void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        void DlgCallActivitySet_Loaded(object sender, RoutedEventArgs e)
        {
            GettvCatalogInfo(null);
        }

        void dgProcess_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //流的单击事件，由dataGrid的Row产生
            e.Row.MouseLeftButtonUp -= new MouseButtonEventHandler(Row_MouseLeftButtonUp);
            // Removing the handler before adding it keeps a reused row from holding two copies;
            // two copies would make every single click look like a double-click, because the
            // second run would see the time and position the first run just stored.
            e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(Row_MouseLeftButtonUp);
        }

        void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ProcessEntity processModle = dgProcess.SelectedItem as ProcessEntity;


            // The code is wrapped in single quotes, so process code P01 becomes 'P01'.
            SrcConditon.Value = "'" + processModle.ProcessCode + "'";
            SrcConditon.Name = processModle.ProcessName;


            //处理双击
            Point p = e.GetPosition(Application.Current.RootVisual);
            // Example: a second release 200 ms after the first and 2 units away triggers OK, while
            // one 4 units away on either axis does not.
            if (DateTime.Now - clickTime < TimeSpan.FromMilliseconds(300) && Math.Abs(this.upPoint.X - p.X) < DBClickPoint
                && Math.Abs(this.upPoint.Y - p.Y) < DBClickPoint)
            {
                OKButton_Click(this, null); ;
            }
            // Stored after the check, so the next click is compared against this one.
            this.upPoint = p;
            this.clickTime = DateTime.Now;
            e.Handled = true;
        }

        private void GetCatalog(List<ModuleTreeResult> result)
        {

            // A null or empty response adds nothing and leaves the current selection alone.
            if (result == null || result.Count <= 0)
            {
                return;
            }
            TreeViewItem firstNode = null;
            foreach (var item in result)
            {
                TreeViewItem tvNewItem = new TreeViewItem();
                tvNewItem.DataContext = item;
                if (item.IsLeaf)
                {
                    tvNewItem.Header = item.Name;
                }
                else
                {
                    tvNewItem.Header = TVAddImg(item.Name, @"images/dialogImages/folderclosed.png");
                    // Placeholder child that makes the node expandable; GettvCatalogInfo clears it
                    // before the real children are added.
                    tvNewItem.Items.Add(new TreeViewItem());
                    tvNewItem.Expanded += new RoutedEventHandler(tvNewItem_Expanded);
                    tvNewItem.Collapsed += new RoutedEventHandler(tvNewItem_Collapsed);
                }
                if (this.parentNode == null)
                {
                    tvCatalog.Items.Add(tvNewItem);
                }
                else
                {
                    this.parentNode.Items.Add(tvNewItem);
                }
                if (firstNode == null)
                {
                    firstNode = tvNewItem;
                }
            }
            //default caculation
            if (firstNode != null && this.tvCatalog.SelectedItem == null)
            {
                // The first node is selected only when nothing is selected yet, so loading
                // children later does not move the user's selection.
                this.tvCatalog.SelectItem(firstNode);
            }
        }




        #region TvCataLog
        void tvNewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem node = (TreeViewItem)sender;
            // Only non-leaf nodes get this handler, and their header is always the DockPanel from
            // TVAddImg; the name is read back from its TextBlock to rebuild the header with the
            // closed-folder icon.
            DockPanel titlePanel = (DockPanel)node.Header;
            TextBlock textBlock = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(titlePanel) - 1; i++)
            {
                DependencyObject obj = VisualTreeHelper.GetChild(titlePanel, i);
                textBlock = obj as TextBlock;
                if (textBlock != null)
                {
                    break;
                }
            }
            node.Header = TVAddImg(textBlock.Text, @"images/dialogImages/folderclosed.png");
        }

        void tvNewItem_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem node = (TreeViewItem)sender;
            DockPanel titlePanel = (DockPanel)node.Header;
            TextBlock textBlock = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(titlePanel) - 1; i++)
            {
                DependencyObject obj = VisualTreeHelper.GetChild(titlePanel, i);
                textBlock = obj as TextBlock;
                if (textBlock != null)
                {
                    break;
                }
            }
            node.Header = TVAddImg(textBlock.Text, @"images/dialogImages/folderOpen.png");
            // The "loaded" tag marks nodes whose children were already fetched, so expanding them
            // again only changes the icon.
            if (node.Tag != null && node.Tag.ToString() == "loaded")
            {
                return;
            }
            GettvCatalogInfo(node);
            node.Tag = "loaded";

        }




        private void GettvCatalogInfo(TreeViewItem parentNode)
        {
            // Shared with GetCatalog, which reads this field to decide where results go.
            this.parentNode = parentNode;
            AppStaticWebRequest appWebRequest = new AppStaticWebRequest();
            if (parentNode == null)
            {
                // An empty FullCode requests the top level of the catalog.
                appWebRequest.QueryModuleTreeByParentFullCode(GetCatalog, "");
                return;
            }
            ModuleTreeResult dataEntry = parentNode.DataContext as ModuleTreeResult;
            if (dataEntry != null && dataEntry.IsLeaf == false)
            {
                // Removes the placeholder child added in GetCatalog.
                parentNode.Items.Clear();
            }
            // The callback sets parentNode again when the response arrives, because another
            // request may have changed the field in the meantime; the lambda captures this call's
            // node.
            appWebRequest.QueryModuleTreeByParentFullCode(list => { this.parentNode = parentNode; GetCatalog(list); }, dataEntry.FullCode);
        }

        private DockPanel TVAddImg(string name, string imgPath)
        {
            DockPanel dpTitle = new DockPanel();
            TextBlock tb = new TextBlock();
            // A null name becomes an empty label.
            tb.Text = string.IsNullOrEmpty(name) ? "" : name;
            tb.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            Image img = new Image();
            img.Stretch = Stretch.None;
            // Resource path inside the designer assembly.
            string surlImg = @"/VALRELIO.Workflow.Designer;component/" + imgPath;

            img.Source = new BitmapImage(new Uri(surlImg, UriKind.Relative));
            dpTitle.Children.Add(img);
            dpTitle.Children.Add(tb);
            return dpTitle;
        }


        #endregion

        //确认按钮
        void OKButton_Click(object sender, RoutedEventArgs e)
        {
            //经过检查后，如果都是满足条件，传递给父窗体
            if (string.IsNullOrEmpty(this.SrcConditon.Value) && dgProcess.SelectedItem == null)
            {
                // The warning is shown only when there is neither a condition value nor a selected
                // row; either one is enough to continue.
                MessageBoxWindow message = new MessageBoxWindow("提示信息", "请选择要添加的流程！", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                message.Show();
                // Uses the current parent window if there is one, otherwise the unit window.
                ChildWindowOverlay.HideChildWindowOverlay((CurrentWinInfo.CurrentParentWindow != null) ?
                        CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, message);
                return;
            }

            ProcessEntity process = dgProcess.SelectedItem as ProcessEntity;
            if (this.DoThing != null)
            {
                this.DoThing(process);
            }
            // Setting DialogResult closes the child window.
            DialogResult = true;
        }
        //取消关闭窗体
        void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes the dialog as a cancel.
                DialogResult = false;
            }
        }

        void tvCatalog_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView tv = sender as TreeView;
            if (tv != null)
            {
                TreeViewItem parentNode = tv.SelectedItem as TreeViewItem;
                if (parentNode == null)
                {
                    return;
                }
                selCatalogTreeType = parentNode.DataContext as ModuleTreeResult;
                if (selCatalogTreeType != null)
                {
                    // Cleared so that GetProcess rebuilds the pager for the newly selected node.
                    itemCount = null;
                    AppStaticWebRequest appWebRequest = new AppStaticWebRequest();
                    // Always starts at page index 0 for the new node.
                    appWebRequest.QueryProcessListByModuleTree(GetProcess, selCatalogTreeType.FullCode, 0, pageSize, true, "", false, "", "");
                }
            }
        }
        private void GetProcess(PagerProcess result)
        {
            // The grid is cleared first, so a null or empty page leaves it blank instead of
            // showing the previous node's rows.
            dgProcess.ItemsSource = null;
            if (itemCount == null && result != null)
            {
                itemCount = new List<int>();
                // Example: TotalCount 23 with pageSize 10 gives 23 placeholder items and a pager
                // with 3 pages; later page loads skip this block, so the pager is not reset.
                for (int i = 0; i < result.PagerResult.TotalCount; i++)
                {
                    itemCount.Add(i);
                }
                PagedCollectionView source = new PagedCollectionView(itemCount);
                dpProcess.PageSize = pageSize;
                dpProcess.Source = source;
            }
            // A null result still cleared the grid above; the pager is left as it was.
            if (result == null || result.TemplateList.Count <= 0)
            {
                return;
            }
            obsProcessEntity = new ObservableCollection<ProcessEntity>();
            result.TemplateList.ForEach(p => { obsProcessEntity.Add(p); });
            dgProcess.ItemsSource = obsProcessEntity;
        }

        private void dpProcess_PageIndexChanged(object sender, EventArgs e)
        {
            // The pager's current index is passed straight to the query, the same way as the
            // initial page 0.
            int pageIndex = dpProcess.PageIndex;
            if (selCatalogTreeType != null)
            {
                AppStaticWebRequest appWebRequest = new AppStaticWebRequest();
                appWebRequest.QueryProcessListByModuleTree(GetProcess, selCatalogTreeType.FullCode, pageIndex, pageSize, true, "", false, "", "");
            }
        }

        private void btnExpress_Click(object sender, RoutedEventArgs e)
        {
            DlgExpressionDialog dlgExpress = new DlgExpressionDialog();
            dlgExpress.DoBackValue += new DlgExpressionDialog.DoThingCallBack(dlgExpress_DoBackValue);
            dlgExpress.IsBtnName = true;
            // Hands over this dialog's own Condition object, so the callback reads
            // SrcConditon.Value as it was left after the expression dialog.
            dlgExpress.ExpressionKeyValue = this.SrcConditon;
            dlgExpress.Show();
        }

        void dlgExpress_DoBackValue(string value)
        {
            if (!string.IsNullOrEmpty(this.SrcConditon.Value))
            {
                // When an expression value is present, the row selection is cleared, so OK sends
                // DoThing a null process and the expression is used instead.
                dgProcess.SelectedIndex = -1;
            }
        }
    }
}
