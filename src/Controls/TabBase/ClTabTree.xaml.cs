/*
 * Hosts a tree of pages. On load, the items in ListTvItem are added to the tree and the first one
 * is selected. Selecting an item shows the MyTabBasePage stored in its Tag inside the
 * ContentControl supplied from outside. Before switching, the page of the previously shown item is
 * saved; if that Save returns false, the selection is forced back to that item. Only the top-level
 * item holding the selection stays expanded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Tasks;
using System.Windows.Controls;

namespace VALRELIO.Workflow.Designer {
    /// <summary>
    /// Tree结构页面
    /// </summary>
    public partial class ClTabTree : UserControl {
        /// <summary>
        /// Page of the item shown last. It is set together with currentTabPage and parentTvItem,
        /// and it is saved before any other item may be shown.
        /// </summary>
        private MyTabBasePage parentTabPage;  //记录点击节点的父节点所绑定的页面，为了保存方便
        private MyTabBasePage currentTabPage;  //记录当前页面
        private TreeViewItem parentTvItem;  //记录父节点

        /// <summary>
        /// 右侧显示内容
        /// </summary>
        public ContentControl ContentControl { get; set; }

        /// <summary>
        /// 左侧树所绑定的数据源
        /// </summary>
        public List<TreeViewItem> ListTvItem { get; set; }

        public ClTabTree() {
            InitializeComponent();
            // ListTvItem and ContentControl must be set before Loaded fires, because items are
            // added to the tree only in that handler.
            this.Loaded += new RoutedEventHandler(ControlTabTree_Loaded);
        }
        #region 页面显示

        void ControlTabTree_Loaded(object sender, RoutedEventArgs e) {
            if (ListTvItem != null) {
                foreach (TreeViewItem tvItem in ListTvItem) {
                    tvItem.FontSize = 12;
                    tvTab.Items.Add(tvItem);
                }
                // Selecting the first item raises SelectedItemChanged, which puts its page into
                // ContentControl as the initial content.
                TreeViewItem firstItem = tvTab.Items.FirstOrDefault() as TreeViewItem;
                if (firstItem != null) {
                    firstItem.IsSelected = true;
                }
            }
        }
        //tv的选择事件
        private void tvTab_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            TreeView tv = (TreeView)sender;
            TreeViewItem selectItem = tv.SelectedItem as TreeViewItem;
            if (selectItem != null) {
                //当选中节点和父节点相同时
                if (parentTvItem != null && parentTvItem.IsSelected) {
                    return;
                }
                //如果未验证则选择当前节点不变，//对选中的父节点的数据进行保存
                if (!SaveParentTab()) {
                    parentTvItem.IsSelected = true;
                    return;
                }
                currentTabPage = selectItem.Tag as MyTabBasePage;
                this.ContentControl.Content = null;
                this.ContentControl.Content = currentTabPage;
                parentTabPage = currentTabPage;
                parentTvItem = selectItem;
                //将非本次选择的节点均合上
                TvItemExpand(selectItem);
            }
        }

        #endregion
        /// <summary>
        /// Walks only the top-level items. A top-level selection expands itself, and a selection
        /// one level down expands its parent. Every other top-level item collapses; for example,
        /// selecting child B1 of B expands B and collapses A and C.
        /// </summary>
        private void TvItemExpand(TreeViewItem currentTvItem) {
            TreeViewItem parentItem = currentTvItem.Parent as TreeViewItem;
            TreeViewItem tempItem;
            foreach (var each in this.tvTab.Items) {
                tempItem = (TreeViewItem)each;
                if (each != currentTvItem && parentItem != each) {
                    tempItem.IsExpanded = false;
                } else {
                    tempItem.IsExpanded = true;
                }
            }
        }

        #region 保存当前父节点和当前页面的数据
        /// <summary>
        /// 父节点的数据保存
        /// </summary>
        public bool SaveParentTab() {
            if (parentTabPage == null) {
                return true;
            }
            return parentTabPage.Save();
        }

        /// <summary>
        /// 当前节点的数据保存【主要用在外部需要验证数据页面时】
        /// </summary>
        public bool SaveCurrentTab() {
            // Unlike SaveParentTab, this returns false when no page has been shown yet.
            if (currentTabPage == null) {
                return false;
            }
            return currentTabPage.Save();
        }

        #endregion
    }
}
