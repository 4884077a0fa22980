/*
 * Lets the user build a list of executors from an organisation tree that loads lazily through a
 * web request. The root level is fetched on first load; department, post and role-group nodes get
 * a dummy child so they show an expander, and expanding one fetches its children into it. Adding
 * copies the selected node's full name and full ID into ReceiveData, skipping an ID already
 * listed; deleting removes the selected grid row. Double clicks are detected by hand on both the
 * tree and the grid, which share one timestamp and position.
 */
namespace VALRELIO.Workflow.Designer
{
    using VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject;
    using VALRELIO.Workflow.Chart;
    using VALRELIO.Workflow.Process.Common;
    using VALRELIO.Workflow.Process.Validators;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class TabOrgsRange : MyTabBasePage
    {
        /// <summary>
        /// Node that the pending GetOrgChildren response should fill; null means the root level.
        /// </summary>
        private TreeViewItem parentNode;
        private ProcessList<Executor> _dataObject;
        /// <summary>
        /// Time and position of the last left-button release on either the tree or the grid, shared
        /// by both double-click checks.
        /// </summary>
        private DateTime clickTime;
        private Point upPoint = new Point(0.0, 0.0);

        /// <summary>
        /// Setting a non-null list rebinds the grid at once; null leaves the grid as it is.
        /// </summary>
        public ProcessList<Executor> ReceiveData
        {
            get { return this._dataObject; }
            set
            {
                this._dataObject = value;
                if (this._dataObject != null)
                {
                    this.InitSelOrgGird();
                }
            }
        }

        public TabOrgsRange()
        {
            this.InitializeComponent();
            base.Loaded += new RoutedEventHandler(this.ControlOrgsRange_Loaded);
            this.orgTreeView.MouseLeftButtonUp += new MouseButtonEventHandler(this.orgTreeView_MouseLeftButtonUp);
            this.gdSel.MouseLeftButtonUp += new MouseButtonEventHandler(this.gdSel_MouseLeftButtonUp);
        }

        /// <summary>
        /// Builds one tree item per result, with the icon chosen by Kind compared in lower case.
        /// Kinds d, p and rg are marked not loaded and given an empty placeholder child plus an
        /// Expanded handler, so expanding them later triggers a fetch; s and r are leaves; any
        /// other kind keeps the default icon and gets no expander. A null result adds nothing.
        /// </summary>
        private void AfterGetOrgChildren(OrgResult[] result)
        {
            if (result == null)
            {
                return;
            }
            foreach (OrgResult org in result)
            {
                TreeViewItem viewItem = new TreeViewItem();
                viewItem.Tag = new OrgNodeInfo { Loaded = true, FullID = org.FullID, ID = org.ID, FullName = org.FullName, Name = org.Name, Kind = org.Kind };
                viewItem.Header = Sylib.TVAddImg(org.Name, "images/dialogImages/male.png");
                string str = org.Kind.ToLower();
                if (str != null)
                {
                    if (!(str == "d"))
                    {
                        if (str == "p")
                        {
                            viewItem.Header = Sylib.TVAddImg(org.Name, "images/dialogImages/post.png");
                            (viewItem.Tag as OrgNodeInfo).Loaded = false;
                            viewItem.Items.Add(new TreeViewItem());
                            viewItem.Expanded += new RoutedEventHandler(this.tviNode_Expanded);
                        }
                        else if (str == "s")
                        {
                            viewItem.Header = Sylib.TVAddImg(org.Name, "images/dialogImages/male.png");
                        }
                        else if (str == "rg")
                        {
                            viewItem.Header = Sylib.TVAddImg(org.Name, "images/dialogImages/role_group.png");
                            (viewItem.Tag as OrgNodeInfo).Loaded = false;
                            viewItem.Items.Add(new TreeViewItem());
                            viewItem.Expanded += new RoutedEventHandler(this.tviNode_Expanded);
                        }
                        else if (str == "r")
                        {
                            viewItem.Header = Sylib.TVAddImg(org.Name, "images/dialogImages/role.png");
                        }
                    }
                    else
                    {
                        viewItem.Header = Sylib.TVAddImg(org.Name, "images/dialogImages/dept.png");
                        (viewItem.Tag as OrgNodeInfo).Loaded = false;
                        viewItem.Items.Add(new TreeViewItem());
                        viewItem.Expanded += new RoutedEventHandler(this.tviNode_Expanded);
                    }
                }
                // Root results go straight into the tree, which is then collapsed; child results
                // go under parentNode, which is expanded once all items are added.
                if (this.parentNode == null)
                {
                    this.orgTreeView.Items.Add(viewItem);
                    this.orgTreeView.CollapseAll();
                }
                else
                {
                    this.parentNode.Items.Add(viewItem);
                }
            }
            if (this.parentNode != null)
            {
                this.parentNode.IsExpanded = true;
            }
        }

        /// <summary>
        /// Duplicates are matched on Value, which holds FullID; adding a node whose FullID is
        /// already listed just selects the existing row instead.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem selectedItem = this.orgTreeView.SelectedItem as TreeViewItem;
            if (selectedItem != null && selectedItem.Tag != null)
            {
                OrgNodeInfo tag = (OrgNodeInfo) selectedItem.Tag;
                if (tag != null)
                {
                    Executor newModel = new Executor();
                    newModel.Name = tag.FullName;
                    newModel.Value = tag.FullID;
                    Executor executor2 = Enumerable.FirstOrDefault<Executor>(this.ReceiveData, p => p.Value == newModel.Value);
                    if (executor2 == null)
                    {
                        this.ReceiveData.Add(newModel);
                        this.InitSelOrgGird();
                    }
                    else
                    {
                        this.gdSel.SelectedItem = executor2;
                    }
                }
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            Executor selectedItem = (Executor) this.gdSel.SelectedItem;
            if (selectedItem != null)
            {
                this.ReceiveData.Remove(selectedItem);
                this.InitSelOrgGird();
            }
        }

        private void ControlOrgsRange_Loaded(object sender, RoutedEventArgs e)
        {
            // The tree is fetched only on the first load, while the grid is rebound every time the
            // control loads.
            if (this.orgTreeView.Items.Count <= 0)
            {
                this.InitOrgTv(null);
            }
            this.InitSelOrgGird();
        }

        private void gdSel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(Application.Current.RootVisual);
            // Counts as a double click when this release comes within AppStatic.DBClickTime of the
            // previous one and moves under 3 units on each axis, for example releases at (100,50)
            // then (102,51); a double click on a grid row deletes it.
            if ((((DateTime.Now - this.clickTime) < AppStatic.DBClickTime) && (Math.Abs((double) (this.upPoint.X - position.X)) < 3.0)) && (Math.Abs((double) (this.upPoint.Y - position.Y)) < 3.0))
            {
                this.btnDel_Click(null, null);
            }
            this.upPoint = position;
            this.clickTime = DateTime.Now;
        }

        private void gdSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnDel.IsEnabled = this.gdSel.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Nodes already marked Loaded return without a request; otherwise the placeholder child is
        /// removed first so only fetched items remain under the node.
        /// </summary>
        private void InitOrgTv(TreeViewItem parentNode)
        {
            this.parentNode = parentNode;
            AppStaticWebRequest request = new AppStaticWebRequest();
            if (parentNode != null)
            {
                if ((parentNode.Tag as OrgNodeInfo).Loaded)
                {
                    return;
                }
                parentNode.Items.Clear();
                OrgNodeInfo tag = parentNode.Tag as OrgNodeInfo;
                // parentNode is set again inside the callback because another expansion may have
                // replaced the field before this response arrives.
                request.GetOrgChildren(new Action<OrgResult[]>(r => { this.parentNode = parentNode; this.AfterGetOrgChildren(r); }), tag.ID, "Org".ToLower());
            }
            else
            {
                request.GetOrgChildren(new Action<OrgResult[]>(this.AfterGetOrgChildren), "", "Org".ToLower());
            }
        }

        /// <summary>
        /// Setting ItemsSource to null first makes the grid rebuild even though the same list
        /// instance is assigned again; the last executor is then selected.
        /// </summary>
        private void InitSelOrgGird()
        {
            if (this.ReceiveData != null)
            {
                this.gdSel.ItemsSource = null;
                this.gdSel.ItemsSource = this.ReceiveData;
                this.gdSel.SelectedItem = Enumerable.LastOrDefault<Executor>(this.ReceiveData);
            }
        }

        private void orgTreeView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(Application.Current.RootVisual);
            if ((((DateTime.Now - this.clickTime) < AppStatic.DBClickTime) && (Math.Abs((double) (this.upPoint.X - position.X)) < 3.0)) && (Math.Abs((double) (this.upPoint.Y - position.Y)) < 3.0))
            {
                // A double click on a tree node adds it to the list, the same as pressing the add
                // button.
                this.btnAdd_Click(null, null);
            }
            this.upPoint = position;
            this.clickTime = DateTime.Now;
        }

        private void orgTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.orgTreeView.SelectedItem != null)
            {
                this.btnAdd.IsEnabled = true;
            }
            else
            {
                this.btnAdd.IsEnabled = false;
            }
        }

        /// <summary>
        /// Loaded is set to true right after the request starts, so collapsing and expanding again
        /// reuses the fetched children.
        /// </summary>
        private void tviNode_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem) sender;
            this.InitOrgTv(item);
            OrgNodeInfo tag = item.Tag as OrgNodeInfo;
            if (tag != null)
            {
                tag.Loaded = true;
            }
        }
    }
}
