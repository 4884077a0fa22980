/*
 * Lets a user pick organisation units from a lazily loaded tree and turns each pick into an
 * Executor whose value is an expression string. Choosing an organisation kind in the combo box, or
 * running a search, fills the tree through AppStaticWebRequest callbacks. Department, post and
 * group-like nodes fetch their children only when first expanded. Adding a tree node copies it
 * into selOrgLst, which backs the gdSel grid, where per-row check boxes and an optional range
 * refine it. Save then builds one Executor per grid row from the expression templates below and
 * appends it to SrcOrgObjectList. The parentNode and isSearch fields carry state from each request
 * to its callback.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject;
using VALRELIO.Workflow.Process.Common;
using System.Collections.ObjectModel;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Designer.Properties;
using System.Windows.Browser;
using Newtonsoft.Json;
using System.Xml.Linq;
using System.Linq;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClOrg : UserControl
    {
        /// <summary>
        /// Receives the Executor entries that Save appends. Nothing in this class clears it, so
        /// each Save adds to whatever the list already holds.
        /// </summary>
        private List<Executor> _srcOrgObjectList ;
        public List<Executor> SrcOrgObjectList
        {
            get { return _srcOrgObjectList; }
            set { _srcOrgObjectList = value; }
        }
        /// <summary>
        /// Rows of the selection grid. btnAdd_Click adds to it, btnDel_Click removes from it, and
        /// Save reads it back through gdSel.ItemsSource.
        /// </summary>
        public ObservableCollection<OrgNodeInfoSelect> selOrgLst { get; set; }

        /// <summary>
        /// Expression templates filled by string.Format in GetValue and its helpers. Boolean slots
        /// receive lower-cased bool text, so they become the literals true or false.
        /// </summary>
        string strGetOrgOrPersonByID = "getOrgOrPersonByID('{0}',{1} ,{2})";
        string strGetPersonInOrg = "getPersonInOrg('{0}','{1}')";
        //getOrgUnitsByOwner(getFlowCreator(), 'rg.938a07b1-d959-4190-858e-40bdd3545232.rg', 'rg', true, true)
        //getOrgUnitsByOwner(getFlowCreator(), '7852b6fa-25ee-49fa-bf29-373ce6266fef', 'pos', true, true)
        string strgetOrgUnitsByOwner = "getOrgUnitsByOwner({0}, '{1}','{2}',{3},{4})";
        //getOrgUnitByOwner(getFlowCreator(),'prjName','type','0','role', true, true)
        string strGetOrgUnitByOwnerRang1 = "getOrgUnitByOwner(getOrgParent({0},'{1}','{2}'),'{3}','{4}', {5}, {6})";
        //getOrgUnitByOwner('prjName', '0', 'ld', true, true);
        string strGetOrgUnitByOwnerRang2 = "getOrgUnitByOwner('{0}', '{1}','{2}',{3},{4})";
        string strGetOrgUnitByIDNoRange = "getOrgUnitByID('{0}','{1}')";
     
        /// <summary>
        /// Guards ControlOrg_Loaded so organisation kinds are requested only once, even if Loaded
        /// fires again.
        /// </summary>
        private bool isFristLoad = true;
        /// <summary>
        /// Request object used for the root-level load. The other loads create their own instance.
        /// </summary>
        private AppStaticWebRequest webRequest = new AppStaticWebRequest();

        public ClOrg()
        {
            InitializeComponent();
            selOrgLst = new ObservableCollection<OrgNodeInfoSelect>();

            if (SrcOrgObjectList == null)
            {
                SrcOrgObjectList = new List<Executor>();
            }
           
            // Both mouse-up handlers share upPoint and clickTime to detect a double click. On the
            // tree it adds the selected node; on the grid it removes the selected row.
            Loaded += new RoutedEventHandler(ControlOrg_Loaded);
            orgTreeView.MouseLeftButtonUp += new MouseButtonEventHandler(orgTreeView_MouseLeftButtonUp);
            gdSel.MouseLeftButtonUp += new MouseButtonEventHandler(gdSel_MouseLeftButtonUp);
        }

        #region 双击
        /// <summary>
        /// Position and time of the previous left-button release, shared by both handlers below.
        /// </summary>
        Point upPoint = new Point(0, 0);
        DateTime clickTime;
        void orgTreeView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
            Point nowPoint = e.GetPosition(Application.Current.RootVisual);
            // A double click is two releases within AppStatic.DBClickTime and less than 3 pixels
            // apart on each axis, measured against the root visual.
            if ((DateTime.Now - clickTime < AppStatic.DBClickTime)
              && (Math.Abs(upPoint.X - nowPoint.X) <3)
              && (Math.Abs(upPoint.Y - nowPoint.Y) < 3))
            {
                btnAdd_Click(null,null);
            }
            // Every release is recorded, so a third quick click pairs with the second and fires
            // again.
            upPoint = nowPoint;
            clickTime = DateTime.Now;
        }
        void gdSel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point nowPoint = e.GetPosition(Application.Current.RootVisual);
            if ((DateTime.Now - clickTime < AppStatic.DBClickTime)
               && (Math.Abs(upPoint.X - nowPoint.X) < 3)
                && (Math.Abs(upPoint.Y - nowPoint.Y) < 3))
            {
                btnDel_Click(null, null);
            }
            upPoint = nowPoint;
            clickTime = DateTime.Now;
        }

        #endregion

        private void ControlOrg_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isFristLoad)
            {
                return;
            }
            isFristLoad = false;
            // The kinds arrive asynchronously in AfterGetOrgKinds.
            AppStaticWebRequest webRequst = new AppStaticWebRequest();
            webRequst.GetOrgKinds(AfterGetOrgKinds);
        }
        private void AfterGetOrgKinds(OrgResult[] result)
        {
            comOrgKind.ItemsSource = result;
            comOrgKind.DisplayMemberPath = "FullName";
            // Selecting the first kind raises the combo box's SelectionChanged event, so the first
            // kind's tree can load.
            comOrgKind.SelectedIndex = 0;
        }

        /// <summary>
        /// Currently chosen kind. orgBigKind holds its Kind, is passed to every children or search
        /// request, and is later copied into each added row as BigType.
        /// </summary>
        OrgResult selOrgKindModel;
        string orgBigKind = null;
        private void comOrgKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            selOrgKindModel = cb.SelectedItem as OrgResult;
            // Switching kinds discards the whole tree, including branches that were already
            // loaded.
            orgTreeView.Items.Clear();
            if (selOrgKindModel != null)
            {
                orgBigKind = selOrgKindModel.Kind;
                GetOrgTreeViewInfo(null);
            }
        }

        /// <summary>
        /// Target of the pending children request; null means the results become root items.
        /// Requests are asynchronous, so the lambda in GetOrgTreeViewInfo restores this field
        /// before handing results to AfterGetOrgChildren.
        /// </summary>
        private TreeViewItem parentNode;
        private void GetOrgTreeViewInfo(TreeViewItem parentNode)
        {
            this.parentNode = parentNode;
            if (parentNode != null)
            {
                // Nodes already fetched make no request. Leaf kinds also make none, because their
                // Loaded is true from creation.
                if ((parentNode.Tag as OrgNodeInfo).Loaded)
                {
                    return;
                }

                // Removes the empty placeholder item that made the node expandable.
                parentNode.Items.Clear();

                OrgNodeInfo node = parentNode.Tag as OrgNodeInfo;
                // Capturing parentNode in the lambda keeps the results attached to the node that
                // asked for them, even if another expansion changed the field meanwhile.
                new AppStaticWebRequest().GetOrgChildren(r => { this.parentNode = parentNode; AfterGetOrgChildren(r); }, node.ID, string.IsNullOrEmpty(orgBigKind) ? "" : orgBigKind);
            }
            else
            {
                // An empty ID asks for the top level of the current kind.
                webRequest.GetOrgChildren(AfterGetOrgChildren, "", string.IsNullOrEmpty(orgBigKind) ? "" : orgBigKind);
            }
        }

        private void btnFindOrg_Click(object sender, RoutedEventArgs e)
        {
            // Makes the next AfterGetOrgChildren show full paths; that method resets the flag.
            isSearch = true;
            AppStaticWebRequest webRequest = new AppStaticWebRequest();
            parentNode = null;
            orgTreeView.Items.Clear();
            // An empty search box reloads the top level instead of searching.
            if (string.IsNullOrEmpty(txtFind.Text))
            {
                webRequest.GetOrgChildren(AfterGetOrgChildren, "", string.IsNullOrEmpty(orgBigKind) ? "" : orgBigKind);
            }
            else
            {
                webRequest.FindOrg(AfterGetOrgChildren, txtFind.Text, string.IsNullOrEmpty(orgBigKind) ? "" : orgBigKind);
            }
        }
        private bool isSearch = false;
        /// <summary>
        /// Builds one tree item per result and attaches it to parentNode, or to the root when that
        /// is null. Kinds d, p, pmg and rg get Loaded false, a placeholder child so the expander
        /// shows, and an Expanded handler that triggers lazy loading. Every other kind stays Loaded
        /// and has no children. A null result returns early and leaves isSearch unchanged.
        /// </summary>
        private void AfterGetOrgChildren(OrgResult[] result)
        {
            if (result == null)
            {
                return;
            }
            foreach (OrgResult model in result)
            {
                TreeViewItem tviItem = new TreeViewItem();
                tviItem.Tag = new OrgNodeInfo()
                {
                    Loaded = true,
                    FullID = model.FullID,
                    ID = model.ID,
                    FullName = model.FullName,
                    Name = model.Name,
                    Kind = model.Kind
                };
                string name = GetNodeNameByIsSearch(model);
                // Default icon. The switch replaces it for known kinds, and unknown kinds keep it.
                tviItem.Header = TVAddImg(name, @"images/dialogImages/male.png");
                switch (model.Kind.ToLower())
                {
                    case "d":
                        tviItem.Header = TVAddImg(name, @"images/dialogImages/dept.png");
                        (tviItem.Tag as OrgNodeInfo).Loaded = false;
                        tviItem.Items.Add(new TreeViewItem());
                        tviItem.Expanded += new RoutedEventHandler(tviNode_Expanded);
                        break;
                    case "p":
                        tviItem.Header = TVAddImg(name, @"images/dialogImages/post.png");
                        (tviItem.Tag as OrgNodeInfo).Loaded = false;
                        tviItem.Items.Add(new TreeViewItem());
                        tviItem.Expanded += new RoutedEventHandler(tviNode_Expanded);
                        break;
                    case "pg":
                        tviItem.Header = TVAddImg(name, @"images/dialogImages/group.png");
                        break;
                    case "s":
                        tviItem.Header = TVAddImg(name, @"images/dialogImages/male.png");
                        break;
                    case "pmg":
                        tviItem.Header = TVAddImg(name, @"images/dialogImages/orgDep.png");
                        (tviItem.Tag as OrgNodeInfo).Loaded = false;
                        tviItem.Items.Add(new TreeViewItem());
                        tviItem.Expanded += new RoutedEventHandler(tviNode_Expanded);
                        break;
                    case "rg":
                        tviItem.Header = TVAddImg(name, @"images/dialogImages/role_group.png");
                        (tviItem.Tag as OrgNodeInfo).Loaded = false;
                        tviItem.Items.Add(new TreeViewItem());
                        tviItem.Expanded += new RoutedEventHandler(tviNode_Expanded);
                        break;
                    case "r":
                        tviItem.Header = TVAddImg(name, @"images/dialogImages/role.png");
                        break;
                    default:
                        break;
                }

                if (parentNode == null)
                {
                    this.orgTreeView.Items.Add(tviItem);
                    // Collapsing after each root item keeps new top-level results closed.
                    orgTreeView.CollapseAll();
                }
                else
                {
                    this.parentNode.Items.Add(tviItem);

                }
            }
            if (parentNode != null)
            {
                // Keeps the parent open now that its fetched children have replaced the
                // placeholder.
                this.parentNode.IsExpanded = true;
            }
            // Only the first batch after a search uses path-style names; children loaded later by
            // expansion show plain names.
            isSearch = false;
        }
        /// <summary>
        /// While isSearch is set, the label is the last path segment followed by the rest in
        /// brackets. For example, FullName "A/B/C" has its last slash at 3, giving "C(A/B)". A last
        /// slash at position 0 or 1, or no slash at all, leaves the full name unchanged. Outside a
        /// search, the plain Name is used.
        /// </summary>
        private string GetNodeNameByIsSearch(OrgResult node)
        {
            string name = "";
            if (isSearch)
            {
                int index = node.FullName.LastIndexOf('/');
                if (index > 1)
                {
                    string first = node.FullName.Substring(0, index);
                    string last = node.FullName.Substring(index + 1, node.FullName.Count() - index - 1);
                    name = last + "(" + first + ")";
                }
                else
                {
                    name = node.FullName;
                }
            }
            else
            {
                name = node.Name;
            }
            return name;
        }
        /// <summary>
        /// Issues the children request first, then marks the node Loaded so later expansions reuse
        /// the fetched children. The flag is set before the results arrive.
        /// </summary>
        private void tviNode_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem parentNode = (TreeViewItem)sender;
            GetOrgTreeViewInfo(parentNode);
            OrgNodeInfo node = parentNode.Tag as OrgNodeInfo;
            if (node != null)
            {
                node.Loaded = true;
            }
        }
        /// <summary>
        /// Builds a tree header of icon then text. The path is resolved as a component resource of
        /// the designer assembly, and a null name shows as empty text.
        /// </summary>
        private DockPanel TVAddImg(string name, string imgPath)
        {
            DockPanel temp = new DockPanel();

            TextBlock tbk = new TextBlock();
            tbk.Text = string.IsNullOrEmpty(name) ? "" : name;
            tbk.VerticalAlignment = VerticalAlignment.Center;
            Image image = new Image();
            image.Stretch = Stretch.None;
            string imgPath1 = "/VALRELIO.Workflow.Designer;component/" + imgPath;
            BitmapImage myBitmapImage = new BitmapImage(new Uri(imgPath1, UriKind.Relative));
            image.Source = myBitmapImage;
            temp.Children.Add(image);
            temp.Children.Add(tbk);
            return temp;
        }

        /// <summary>
        /// Makes the two row check boxes exclusive: checking all-person clears isPerson on the
        /// row's model. It does nothing when the row's cells in columns 1 and 2 are not realised,
        /// so those columns must hold the ckPerson and ckAllPerson templates.
        /// </summary>
        private void ckAllPerson_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox ckb = (CheckBox)sender;
            OrgNodeInfoSelect model = ckb.DataContext as OrgNodeInfoSelect;
            if (model == null)
            {
                return;
            }
            if (gdSel.Columns[1] == null
                || gdSel.Columns[1].GetCellContent(model) == null
                || gdSel.Columns[2] == null
                || gdSel.Columns[2].GetCellContent(model) == null)
            {
                return ;
            }
            CheckBox ckOrg = gdSel.Columns[1].GetCellContent(model).FindName("ckPerson") as CheckBox;
            CheckBox ckAll = gdSel.Columns[2].GetCellContent(model).FindName("ckAllPerson") as CheckBox;
            if (ckAll.IsChecked.Value)
            {
                model.isPerson = false;
            }
        }

        /// <summary>
        /// Mirror of ckAllPerson_Checked: checking the person box clears isAllPerson.
        /// </summary>
        private void ckPerson_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox ckb = (CheckBox)sender;
            OrgNodeInfoSelect model = ckb.DataContext as OrgNodeInfoSelect;
            if (model == null)
            {
                return;
            }
            if (gdSel.Columns[1] == null
                || gdSel.Columns[1].GetCellContent(model) == null
                || gdSel.Columns[2] == null
                || gdSel.Columns[2].GetCellContent(model) == null)
            {
                return ;
            }
            CheckBox ckOrg = gdSel.Columns[1].GetCellContent(model).FindName("ckPerson") as CheckBox;
            CheckBox ckAll = gdSel.Columns[2].GetCellContent(model).FindName("ckAllPerson") as CheckBox;
            if (ckOrg.IsChecked.Value)
            {
                model.isAllPerson = false;
            }
        }

        /// <summary>
        /// Copies the selected tree node into a new grid row tagged with the current kind as
        /// BigType, then selects it. Nothing stops the same node from being added more than once.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvItem = orgTreeView.SelectedItem as TreeViewItem; ;
            if (tvItem != null && tvItem.Tag != null)
            {
                OrgNodeInfo model = (OrgNodeInfo)tvItem.Tag;
                if (model != null)
                {
                    // Nodes of kind pmg cannot be added while the pms kind is chosen.
                    if (!IsPmsAdd(model))
                    {
                        return;
                    }
                    OrgNodeInfoSelect newModel = new OrgNodeInfoSelect()
                    {
                        FullID = model.FullID,
                        FullName = model.FullName,
                        ID = model.ID,
                        Name = model.Name,
                        Kind = model.Kind,
                        BigType = orgBigKind
                    };
                    // For the ld kind, every row starts with a preset range of type org, value 0
                    // and owner expression getFlowCreator(), so Save builds its value through
                    // GetValueByRangeType.
                    if (orgBigKind != null && orgBigKind.ToLower() == "ld")
                    {
                        newModel.RangeType = "org";
                        newModel.RangeName = "启动人本部门";
                        newModel.RangeValue = "0";
                        newModel.RangeTypeRepalceExpress = "getFlowCreator()";
                    }
                    // Sets the visibility strings before the row is shown.
                    gdSelDisplay(newModel);
                    selOrgLst.Add(newModel);
                    // Resetting ItemsSource to null first makes the grid rebuild its rows, so the
                    // display properties take effect.
                    gdSel.ItemsSource = null;
                    gdSel.ItemsSource = selOrgLst;
                    gdSel.SelectedItem = newModel;
                }
            }
        }

        private bool IsPmsAdd(OrgNodeInfo model)
        {
            bool result;
            if (orgBigKind != null && orgBigKind.ToLower() == "pms" && model.Kind.ToLower() =="pmg")
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Visibility fields are stored as the strings Collapsed or Visible for the row templates
        /// to bind to.
        /// </summary>
        private static void gdSelDisplay(OrgNodeInfoSelect newModel)
        {
            SetPersonOrAllPersonDisplay(newModel);
            SetRangeDisplay(newModel);
        }
        /// <summary>
        /// Only p and d rows show the person box, and only d rows show the all-person box. Kinds
        /// not listed leave both fields unchanged.
        /// </summary>
        private static void SetPersonOrAllPersonDisplay(OrgNodeInfoSelect newModel)
        {
            if (newModel.Kind.ToLower() == "s")
            {
                newModel.IsDisplayAllPerson = "Collapsed";
                newModel.IsDisplayPerson = "Collapsed";
            }
            else if (newModel.Kind.ToLower() == "p")
            {
                newModel.IsDisplayAllPerson = "Collapsed";
                newModel.IsDisplayPerson = "Visible";
            }
            else if (newModel.Kind.ToLower() == "d")
            {
                newModel.IsDisplayAllPerson = "Visible";
                newModel.IsDisplayPerson = "Visible";
            }
            else if (newModel.Kind.ToLower() == "ld")
            {
                newModel.IsDisplayAllPerson = "Collapsed";
                newModel.IsDisplayPerson = "Collapsed";
            }
        }

        private static void SetRangeDisplay(OrgNodeInfoSelect newModel)
        {
            // The comparison is case-sensitive, so only an exact org hides the range column.
            if (newModel.BigType == "org")
            {
                newModel.IsDisplayRange = "Collapsed";
            }
            else
            {
                newModel.IsDisplayRange = "Visible";
            }
        }

        #region btnDel_Click
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Removing from the observable collection updates the bound grid. With no selection,
            // nothing happens.
            OrgNodeInfoSelect model = (OrgNodeInfoSelect)gdSel.SelectedItem;
            if (model != null)
            {
                selOrgLst.Remove(model);
            }
        }
        #endregion

        private void orgTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (orgTreeView.SelectedItem != null)
            {
                this.btnAdd.IsEnabled = true;
            }
            else
            {
                this.btnAdd.IsEnabled = false;
            }
        }

        private void gdSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnDel.IsEnabled = gdSel.SelectedItems.Count > 0;
        }
        //--保存
        public void Save()
        {
            // Builds one Executor per grid row. Value starts as the row ID and Name as its Name,
            // and each is replaced by GetValue or GetName when they return a non-empty string.
            // GetValue runs first and may change the row's ID and check flags, which GetName then
            // sees.
            if (gdSel.ItemsSource == null || SrcOrgObjectList == null)
            {
                return;
            }
            foreach (object obj in gdSel.ItemsSource)
            {
                OrgNodeInfoSelect model = obj as OrgNodeInfoSelect;
                Executor newModel = new Executor();
                newModel.Value = model.ID;
                newModel.Name = model.Name;

                string value = GetValue(model);
                if (!string.IsNullOrEmpty(value))
                {
                    newModel.Value = value;
                }
                string name = GetName(model);
                if (!string.IsNullOrEmpty(name))
                {
                    newModel.Name = name;
                }
                SrcOrgObjectList.Add(newModel);
            }
        } 

        /// <summary>
        /// Describes the selection in words. Without a range, all-person wins over person, and with
        /// neither set it returns null so Save keeps the plain name. With a range, all four flag
        /// combinations produce a label prefixed by RangeName, and both flags together read as
        /// all-person.
        /// </summary>
        private static string GetName(OrgNodeInfoSelect OrgNodeInfo)
        {
            string name = null;
            if (string.IsNullOrEmpty(OrgNodeInfo.RangeValue))
            {
                if (OrgNodeInfo.isAllPerson)
                {
                    name = OrgNodeInfo.Name + "下的所有人";
                }
                else if (OrgNodeInfo.isPerson)
                {
                    name = OrgNodeInfo.Name + "的人";
                }
            }
            else
            {
                if (OrgNodeInfo.isPerson && !OrgNodeInfo.isAllPerson)
                {
                    name = OrgNodeInfo.RangeName + "内属于" + OrgNodeInfo.Name + "的人";
                }
                else if (!OrgNodeInfo.isPerson && OrgNodeInfo.isAllPerson)
                {
                    name = OrgNodeInfo.RangeName + "内属于" + OrgNodeInfo.Name + "下的所有人";
                }
                else if (OrgNodeInfo.isPerson && OrgNodeInfo.isAllPerson)
                {
                    name = OrgNodeInfo.RangeName + "内属于" + OrgNodeInfo.Name + "下的所有人";
                }
                else if (!OrgNodeInfo.isPerson && !OrgNodeInfo.isAllPerson)
                {
                    name = OrgNodeInfo.RangeName + "内属于" + OrgNodeInfo.Name + "的组织单元";
                }
            }
            return name;
        }
        /// <summary>
        /// Chooses an expression by node kind when no range is set, and otherwise defers to
        /// GetValueByRangeType. An unmatched kind returns an empty string, and so does a p or ld
        /// node whose BigType is neither org nor its own kind; Save then keeps the ID. For example,
        /// kind d with ID X, person checked and all-person not, gives getOrgOrPersonByID('X',true
        /// ,false).
        /// </summary>
        string GetValue(OrgNodeInfoSelect OrgNodeInfo)
        {
            string result = "";
            if (string.IsNullOrEmpty(OrgNodeInfo.RangeValue))
            {
                if (OrgNodeInfo.Kind.ToLower() == "d")
                {
                    //部门的情况
                    result = string.Format(strGetOrgOrPersonByID, OrgNodeInfo.ID, OrgNodeInfo.isPerson.ToString().ToLower() , OrgNodeInfo.isAllPerson.ToString().ToLower());
                }
                else if (OrgNodeInfo.Kind.ToLower() == "p")
                {

                    //岗位
                    if (OrgNodeInfo.BigType == "org")
                    {
                        result = string.Format(strGetOrgOrPersonByID, OrgNodeInfo.ID, OrgNodeInfo.isPerson.ToString().ToLower(), OrgNodeInfo.isAllPerson.ToString().ToLower());
                    }
                    else if (OrgNodeInfo.BigType.ToLower() == "pos")
                    {
                        // The owner slot gets the literal null.
                        result = string.Format(strgetOrgUnitsByOwner, "null",OrgNodeInfo.ID, OrgNodeInfo.BigType.ToLower(), OrgNodeInfo.isPerson.ToString().ToLower(), OrgNodeInfo.isAllPerson.ToString().ToLower());
                    }
                }
                else if (OrgNodeInfo.Kind.ToLower() == "pg")
                {
                    result = string.Format(strGetOrgUnitByIDNoRange, OrgNodeInfo.ID, OrgNodeInfo.BigType.ToLower());
                }
                else if (OrgNodeInfo.Kind.ToLower() == "ld")
                {
                    if (OrgNodeInfo.BigType == "org")
                    {
                        // Kind ld always asks for both person flags, whatever the check boxes
                        // hold.
                        result = string.Format(strGetOrgOrPersonByID, OrgNodeInfo.ID, true.ToString().ToLower(), true.ToString().ToLower());
                    }
                    else if (OrgNodeInfo.BigType.ToLower() == "ld")
                    {
                        result = string.Format(strgetOrgUnitsByOwner, "null" ,OrgNodeInfo.ID, OrgNodeInfo.BigType.ToLower(), true.ToString().ToLower(), true.ToString().ToLower());
                    }
                }
                else if (OrgNodeInfo.Kind.ToLower() == "s")
                {
                    //人员
                    string name = "";
                    // The second-to-last FullID segment, minus .DPT, is taken as the containing
                    // unit. FullID "root/D1.DPT/U1" gives "D1" and so getPersonInOrg('D1','U1').
                    // FullID needs at least two segments.
                    string[] tempStr = OrgNodeInfo.FullID.Split('/');
                    name = tempStr[tempStr.Length - 2].Replace(".DPT", "");
                    result = string.Format(strGetPersonInOrg, name, OrgNodeInfo.ID);
                }
                else if (OrgNodeInfo.Kind.ToLower() == "rg" || (OrgNodeInfo.Kind.ToLower() == "r"))
                {
                    // The kind is appended as it stands, so ID X of kind rg becomes X.rg.
                    result = string.Format(strGetOrgUnitByIDNoRange, OrgNodeInfo.ID + "." + OrgNodeInfo.Kind, OrgNodeInfo.BigType.ToLower());
                }
                else if (OrgNodeInfo.Kind.ToLower() == "pms")
                {
                    result = string.Format(strgetOrgUnitsByOwner, "null" ,OrgNodeInfo.ID, OrgNodeInfo.BigType.ToLower(), OrgNodeInfo.isPerson.ToString().ToLower(), OrgNodeInfo.isAllPerson.ToString().ToLower());
                }
            }
            else
            {
                result = GetValueByRangeType(OrgNodeInfo);
            }
           return result;
        }

        /// <summary>
        /// SetPersonByType and SetIDByKind change the row itself before any expression is built, so
        /// the forced flags and suffixed ID stay on the grid item after Save. Range types level,
        /// type and org use the nested getOrgParent template. Any other range type uses RangeValue
        /// directly as the owner.
        /// </summary>
        string GetValueByRangeType(OrgNodeInfoSelect OrgNodeInfo)
        {
            string result = null;
            SetPersonByType(OrgNodeInfo);
            SetIDByKind(OrgNodeInfo);
            string rangeVlue = GetRangeVlueByRangeType(OrgNodeInfo);
            string rangeCommonStr = string.Format(strGetOrgUnitByOwnerRang2, OrgNodeInfo.RangeValue, OrgNodeInfo.ID, OrgNodeInfo.BigType.ToLower(), OrgNodeInfo.isPerson.ToString().ToLower(), OrgNodeInfo.isAllPerson.ToString().ToLower()); ;

            if (OrgNodeInfo.RangeType.ToLower() == "level")
            {
                result = rangeVlue;
            }
            else if (OrgNodeInfo.RangeType.ToLower() == "type")
            {
                result = rangeVlue; ;
            }
            else if (OrgNodeInfo.RangeType.ToLower() == "org")
            {
                result = rangeVlue; ;
            }
            else
            {
                result = rangeCommonStr;
            }

            return result;
        }

        /// <summary>
        /// Fills the nested template, using getFlowCreator() as owner when no replacement
        /// expression is set. For example, owner getFlowCreator(), RangeValue 0, RangeType org, ID
        /// X, BigType ld and both flags give
        /// getOrgUnitByOwner(getOrgParent(getFlowCreator(),'0','org'),'X','ld', true, true).
        /// </summary>
        private string GetRangeVlueByRangeType(OrgNodeInfoSelect OrgNodeInfo)
        {
            string result;
            if (!string.IsNullOrEmpty(OrgNodeInfo.RangeTypeRepalceExpress))
            {
                result = string.Format(strGetOrgUnitByOwnerRang1, OrgNodeInfo.RangeTypeRepalceExpress,OrgNodeInfo.RangeValue, OrgNodeInfo.RangeType.ToLower(), OrgNodeInfo.ID, OrgNodeInfo.BigType.ToLower(), OrgNodeInfo.isPerson.ToString().ToLower(), OrgNodeInfo.isAllPerson.ToString().ToLower());
            }
            else
            {
                result = string.Format(strGetOrgUnitByOwnerRang1, "getFlowCreator()" , OrgNodeInfo.RangeValue, OrgNodeInfo.RangeType.ToLower(), OrgNodeInfo.ID, OrgNodeInfo.BigType.ToLower(), OrgNodeInfo.isPerson.ToString().ToLower(), OrgNodeInfo.isAllPerson.ToString().ToLower());
            }
            return result;
        }

        /// <summary>
        /// For the ld big kind, both person flags are forced on, whatever the check boxes held.
        /// </summary>
        private void SetPersonByType(OrgNodeInfoSelect OrgNodeInfo)
        {
            if (OrgNodeInfo.BigType.ToLower() == "ld")
            {
                OrgNodeInfo.isPerson = true;
                OrgNodeInfo.isAllPerson=true;
            }
        }

        /// <summary>
        /// Appends the kind to r and rg IDs, matching the no-range branch of GetValue.
        /// </summary>
        private void SetIDByKind(OrgNodeInfoSelect OrgNodeInfo)
        {
            if (OrgNodeInfo.Kind.ToLower() == "r" || OrgNodeInfo.Kind.ToLower() == "rg")
            {
                OrgNodeInfo.ID = OrgNodeInfo.ID + "." + OrgNodeInfo.Kind;
            }
        }

        private void gdSel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                btnDel_Click(null, null);
            }
        }
        /// <summary>
        /// Opens the range dialog for the selected row and sets NotDisplayPos for rows of the pos
        /// big kind. The dialog's answer arrives in org_DoBackValue.
        /// </summary>
        private void btnModifyRange_Click(object sender, RoutedEventArgs e)
        {
            OrgNodeInfoSelect model = gdSel.SelectedItem as OrgNodeInfoSelect;
            if (model == null)
            {
                return;
            }
            DlgOrgRange dlg = new DlgOrgRange();
            if (model != null && model.BigType == "pos")
            {
                dlg.NotDisplayPos = true;
            }
            dlg.DoBackValue += new DlgOrgRange.DoThingCallBack(org_DoBackValue);
            dlg.Show();
        }

        /// <summary>
        /// Copies the chosen range onto whichever row is selected when the dialog answers, then
        /// rebinds the grid so the range text refreshes.
        /// </summary>
        private void org_DoBackValue(OrgRangeInfoSelect model)
        {
            OrgNodeInfoSelect sleted = gdSel.SelectedItem as OrgNodeInfoSelect;
            if (sleted == null)
            {
                return;
            }
            sleted.RangeType = model.OrgNodeInfo.Kind;
            sleted.RangeName = model.OrgNodeInfo.Name;
            sleted.RangeValue = model.OrgNodeInfo.ID;
            sleted.RangeTypeRepalceExpress = model.RangeTypeExpress;
            gdSel.ItemsSource = null;
            gdSel.ItemsSource = selOrgLst;
            gdSel.SelectedItem = sleted;
        }


        /// <summary>
        /// Enter anywhere in the control runs the search with the current text.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                btnFindOrg_Click(null,null);
            }
        }
}
}
