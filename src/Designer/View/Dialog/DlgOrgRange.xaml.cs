/*
 * Lets the user pick an organisation range node from a tree and, for some node kinds, a range type
 * expression, then hands both to subscribers of DoBackValue. On load, three requests run one after
 * another, each started from the previous one's callback. They collect organisation nodes, kinds
 * and levels into listOrgNodeInfo, and SetTvData then turns that list into top-level tree items.
 * Items of kind "d" and "p" load their children lazily on first expansion, selection changes
 * toggle the range type panel, and confirming builds an OrgRangeInfoSelect from the selected node
 * and combo box entry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Xml.Linq;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.Forms;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.Login;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Json;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgOrgRange : MyDlgChildWindow
    {
        /// <summary>
        /// Maximum per-axis pixel distance between two releases for them to count as a
        /// double-click.
        /// </summary>
        const double DBClickPoint = 3;
        Point upPoint = new Point(0, 0);
        DateTime clickTime;
        /// <summary>
        /// Collects the top-level nodes across the three chained load callbacks and is cleared on
        /// each load.
        /// </summary>
        List<OrgNodeInfo> listOrgNodeInfo = new List<OrgNodeInfo>();
        /// <summary>
        /// Tree item whose children are being fetched. It is shared by the expansion handler and
        /// AfterGetOrgChildrenById.
        /// </summary>
        TreeViewItem parentTvItem;

        public delegate void DoThingCallBack(OrgRangeInfoSelect model);
        /// <summary>
        /// Raised by BackData with the chosen node and range type. BackData closes the dialog
        /// whether or not anyone subscribes.
        /// </summary>
        public event DoThingCallBack DoBackValue;

        /// <summary>
        /// When true, nodes of kind "p" are left out of the tree.
        /// </summary>
        public bool NotDisplayPos { set; get; }

        public DlgOrgRange()
        {
            InitializeComponent();
            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            orgTreeView.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(orgTreeView_SelectedItemChanged);
            this.Loaded += new RoutedEventHandler(DlgOrgComplex_Loaded);
        }

        private void orgTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem selectTvi = orgTreeView.SelectedItem as TreeViewItem;
            if (selectTvi !=null)
            {
                OrgNodeInfo item = selectTvi.Tag as OrgNodeInfo;
                if (item != null)
                {
                    hidecomRangeType(item);
                }
            }
        }

        private void hidecomRangeType(OrgNodeInfo OrgNodeInfo)
        {
            // Range types apply only to kinds other than "p" and "d", so the panel is hidden for
            // those two.
            if (isHide(OrgNodeInfo))
            {
                this.stackRangeType.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.stackRangeType.Visibility = Visibility.Visible;
            }
        }

        private bool isHide(OrgNodeInfo OrgNodeInfo)
        {
            // The test is case-insensitive. AddRangeTypeInfo uses the same test to decide whether
            // to attach an expression.
            return OrgNodeInfo.Kind.ToLower() == "p" || OrgNodeInfo.Kind.ToLower() == "d";
        }

        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }


        #region 加载绑定

        private void DlgOrgComplex_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps a repeated Loaded event from adding the same nodes twice.
            listOrgNodeInfo.Clear();
            InitTV();
            InitComRangeType();
        }

        private void InitComRangeType()
        {
            this.comRangeType.ItemsSource = GetRangeType();
            this.comRangeType.DisplayMemberPath = "Name";
            // GetRangeType always returns at least four entries, so the first one is preselected
            // while the panel is visible.
            this.comRangeType.SelectedIndex = 0;
        }

        private void InitTV()
        {
            AppStaticWebRequest request=new AppStaticWebRequest();
            // An empty id with "org" requests the top-level organisation nodes; loading continues
            // in AfterGetOrgChildren.
            request.GetOrgChildren(AfterGetOrgChildren, "", "org");
        }

        private void AfterGetOrgChildren(OrgResult[] result)
        {
            if (result != null)
            {
                foreach (OrgResult node in result)
                {
                    // Nodes of kind "s" are not offered at the top level.
                    if (node.Kind.ToLower() == "s")
                    {
                        continue;
                    }

                    listOrgNodeInfo.Add(new OrgNodeInfo
                    {
                        Loaded = false,
                        FullID = node.FullID,
                        ID = node.ID,
                        FullName = node.FullName,
                        Name = node.Name,
                        Kind = node.Kind
                    });
                }
            }

            {
                // This request is issued even when result is null, so the kind and level lists
                // still load.
                AppStaticWebRequest request=new AppStaticWebRequest();
                request.GetOrgChildren(AfterGetOrgTypeChildren, "kind", "org");
            }
        }

        private void AfterGetOrgTypeChildren(OrgResult[] result)
        {
            if (result != null)
            {
                foreach (OrgResult node in result)
                {
                    // Kind entries get a "本" prefix on their displayed Name, while FullName keeps
                    // the server value.
                    listOrgNodeInfo.Add(new OrgNodeInfo
                    {
                        Loaded = false,
                        FullID = node.FullID,
                        ID = node.ID,
                        FullName = node.FullName,
                        Name = "本" + node.Name,
                        Kind = node.Kind
                    });
                }
            }

            {
                AppStaticWebRequest request=new AppStaticWebRequest();
                // Level nodes are fetched last, and their callback builds the tree.
                request.GetOrgChildren(AfterGetOrgLevelChildren, "level", "org");
            }
        }

        private void AfterGetOrgLevelChildren(OrgResult[] result)
        {

            if (result != null)
            {
                foreach (OrgResult node in result)
                {
                    listOrgNodeInfo.Add(new OrgNodeInfo
                    {
                        Loaded = false,
                        FullID = node.FullID,
                        ID = node.ID,
                        FullName = node.FullName,
                        Name = "本" + node.Name,
                        Kind = node.Kind
                    });
                }
            }
            // This runs only after all three requests have answered, so the tree is built once
            // from the complete list.
            SetTvData();
        }

        private void SetTvData()
        {
            // Reversing puts the last-fetched entries first. Example: org nodes A and B, kind K
            // and level L give [A, B, K, L]. Reversed this becomes [L, K, B, A], and with the root
            // inserted the tree shows root, L, K, B, A.
            listOrgNodeInfo.Reverse();
            // Synthetic root with ID "0" and kind "org", which falls to the default branch of
            // AddTvItem.
            OrgNodeInfo rootItem = new OrgNodeInfo
            {
                Loaded = false,
                FullID = "0",
                ID = "0",
                FullName = "本部门",
                Name = "本部门",
                Kind = "org"
            };
            listOrgNodeInfo.Insert(0, rootItem);

            foreach (OrgNodeInfo item in listOrgNodeInfo)
            {
                // A null parent makes every entry a top-level item.
                AddTvItem(item, null);
            }
        }

        private void AddTvItem(OrgNodeInfo item, TreeViewItem tvItem)
        {
            TreeViewItem childTreeViewItem = new TreeViewItem();
            // Default icon, replaced below for kinds that have their own.
            childTreeViewItem.Header = Sylib.TVAddImg(item.Name, "images/dialogImages/male.png");
            childTreeViewItem.Tag = item;

            // This check comes after the item is built but before it is attached, so a skipped "p"
            // node is never added to the tree.
            if (NotDisplayPos && item.Kind.ToLower() == "p")//不显示岗位
            {
                return;
            }

            switch (item.Kind.ToLower())
            {
                case "d":// 获取  部门 图片
                    childTreeViewItem.Header = Sylib.TVAddImg(item.Name, "images/dialogImages/dept.png");
                    ((OrgNodeInfo)childTreeViewItem.Tag).Loaded = false;
                    // The empty placeholder child makes the item expandable; tviNode_Expanded
                    // replaces it with the real children.
                    childTreeViewItem.Items.Add(new TreeViewItem());
                    childTreeViewItem.Expanded += new RoutedEventHandler(tviNode_Expanded);
                    break;
                case "p":// 获取  岗位 图片
                    childTreeViewItem.Header = Sylib.TVAddImg(item.Name, "images/dialogImages/post.png");
                    ((OrgNodeInfo)childTreeViewItem.Tag).Loaded = false;
                    childTreeViewItem.Items.Add(new TreeViewItem());
                    childTreeViewItem.Expanded += new RoutedEventHandler(tviNode_Expanded);
                    break;
                case "s":
                    childTreeViewItem.Header = Sylib.TVAddImg(item.Name, "images/dialogImages/male.png");
                    // Only "s" and other kinds react to clicks, so "d" and "p" items do not
                    // confirm on double-click.
                    childTreeViewItem.MouseLeftButtonUp += new MouseButtonEventHandler(tviNode_MouseLeftButtonUp);
                    break;
                default:
                    childTreeViewItem.MouseLeftButtonUp += new MouseButtonEventHandler(tviNode_MouseLeftButtonUp);
                    break;
            }


            if (tvItem == null)
            {
                orgTreeView.Items.Add(childTreeViewItem);
            }
            else
            {
                tvItem.Items.Add(childTreeViewItem);
            }
        }

        private void tviNode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point currentPoint = (e as MouseEventArgs).GetPosition(Application.Current.RootVisual);
            // A release within 300 ms and 3 pixels, on both axes, of the previous release confirms
            // the selection.
            if (DateTime.Now - clickTime < TimeSpan.FromMilliseconds(300) && Math.Abs(this.upPoint.X - currentPoint.X) < DBClickPoint && Math.Abs(this.upPoint.Y - currentPoint.Y) < DBClickPoint)
            {
                BackData();
            }
            this.upPoint = currentPoint;
            clickTime = DateTime.Now;
            e.Handled = true;
        }

        private void tviNode_Expanded(object sender, RoutedEventArgs e)
        {
            parentTvItem = null;
            TreeViewItem tviSelected = (TreeViewItem)sender;
            OrgNodeInfo item = tviSelected.Tag as OrgNodeInfo;
            // Loaded is set right after the request is issued, so later expansions do not fetch
            // again, even before the reply arrives.
            if (item != null && !item.Loaded)
            {
                parentTvItem = tviSelected;
                // Removes the placeholder child added in AddTvItem.
                tviSelected.Items.Clear();
                AppStaticWebRequest request=new AppStaticWebRequest();
                // The callback restores parentTvItem to the captured item, because another
                // expansion may have overwritten the shared field in the meantime.
                request.GetOrgChildren(r => { parentTvItem = tviSelected; AfterGetOrgChildrenById(r); }, item.ID, "org");
                item.Loaded = true;
            }

        }

        private void AfterGetOrgChildrenById(OrgResult[] result)
        {
            if (result != null)
            {
                foreach (OrgResult node in result)
                {
                    // As at the top level, children of kind "s" are skipped.
                    if (node.Kind.ToLower() == "s")
                    {
                        continue;
                    }

                    OrgNodeInfo childItem = new OrgNodeInfo
                    {
                        Loaded = false,
                        FullID = node.FullID,
                        ID = node.ID,
                        FullName = node.FullName,
                        Name = node.Name,
                        Kind = node.Kind
                    };
                    // Children are added under whatever item parentTvItem holds when this runs.
                    if (parentTvItem != null)
                    {
                        AddTvItem(childItem, parentTvItem);
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// 获取范围类型
        /// </summary>
        /// <returns></returns>
        private List<KeyValue> GetRangeType()
        {
            List<KeyValue> list = new List<KeyValue>();

            // Four fixed expressions come first; the last two pass 'root' and 'null' to
            // getPrevTaskExecutor. After them comes one entry for each preceding user task.
            list.Add(new KeyValue() {Name = "启动人", Value = "getFlowCreator()"});
            list.Add(new KeyValue() { Name = "当前用户", Value = "getCurrentUser()" });
            list.Add(new KeyValue() {Name = "首环节", Value = "getPrevTaskExecutor('root')"});
            list.Add(new KeyValue() { Name = "前驱环节", Value = "getPrevTaskExecutor('null')" });
            AddUserTask(list);
            return list;
        }

        private void AddUserTask(List<KeyValue> lstResult)
        {
            // Holds the units that GetPassedUnits reports for the node open in the current unit
            // window. Nothing is added when there is no such node.
            List<Process.Unit> list = new List<Process.Unit>();
            Process.Unit curNode = null;
            if (CurrentWinInfo.CurrentUnitWindow.NodeContext != null && CurrentWinInfo.CurrentUnitWindow.NodeContext.Node != null)
            {
                curNode = CurrentWinInfo.CurrentUnitWindow.NodeContext.Node as Process.Unit;
            }
            if (curNode != null)
            {
                curNode.GetPassedUnits(null, list, true);
                // The current node itself is not offered as a predecessor.
                list.Remove(curNode);
                foreach (Unit item in list)
                {
                    if (item is UserTask)
                    {
                        KeyValue keyvalue = new KeyValue();
                        keyvalue.Name = item.Name;
                        // For example, a task with Code "T1" yields getPrevTaskExecutor('T1').
                        keyvalue.Value = "getPrevTaskExecutor('" + item.Code + "')";
                        lstResult.Add(keyvalue);
                    }
                }
            }
        }
        #region 选择确定
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            BackData();
        }

        private void BackData()
        {
            if (orgTreeView.SelectedItem == null)
            {
                // With nothing selected, a warning is shown and the dialog stays open.
                MessageBoxWindow msgWindow = new MessageBoxWindow("提示信息", "请选择要添加的组织范围数据！", MessageBoxButtons.Ok, MessageBoxIcon.Warning, false, null, 0, 0);
                msgWindow.Show();
                // Gives the overlay helper the parent window if there is one, otherwise the unit
                // window, together with the message box.
                ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, msgWindow);
            }
            else
            {
                TreeViewItem tviSelected = orgTreeView.SelectedItem as TreeViewItem;
                if (tviSelected != null)
                {
                    OrgNodeInfo item = tviSelected.Tag as OrgNodeInfo;
                    if (item != null)
                    {
                        if (DoBackValue != null)
                        {
                            OrgRangeInfoSelect orgRangeInfoSelect = new OrgRangeInfoSelect();
                            orgRangeInfoSelect.OrgNodeInfo = item;
                            // The range type is added only when the node kind allows it; otherwise
                            // RangeTypeExpress stays null.
                            AddRangeTypeInfo(item, orgRangeInfoSelect);


                            // Raised before DialogResult is set, so subscribers receive the value
                            // while the dialog is still open.
                            DoBackValue(orgRangeInfoSelect);
                        }
                    }
                }

                // Set whenever something is selected, even if its Tag is not an OrgNodeInfo or
                // nobody handles DoBackValue.
                this.DialogResult = true;
            }
        }

        private void AddRangeTypeInfo(OrgNodeInfo orgNodeInfo, OrgRangeInfoSelect newModel)
        {
            if (!isHide(orgNodeInfo))//只有显示的时候才有值
            {
                KeyValue keyValue = this.comRangeType.SelectedItem as KeyValue;
                if (keyValue != null)
                {
                    // The item is the same object stored in the tree item's Tag, so the renamed
                    // Name persists. IsAddStartName stops later confirmations from adding a second
                    // prefix; for example "本部门" becomes "当前用户本部门" only once.
                    if (!orgNodeInfo.IsAddStartName)
                    {
                        orgNodeInfo.Name = keyValue.Name + orgNodeInfo.Name;
                    }
                    orgNodeInfo.IsAddStartName = true;

                    // Callers read the chosen expression, such as getFlowCreator(), from
                    // RangeTypeExpress.
                    newModel.RangeTypeExpress = keyValue.Value;
                }
            }
        }

        #endregion

        #region 取消

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Escape is handled here; Enter does nothing.
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }
        #endregion

       
    }
}
