/*
 * Shows an organisation tree that loads its levels lazily from the server, and raises
 * DoubleClicked when a leaf item gets two quick left-button releases. When the control loads, it
 * requests the top level with an empty ID. Each response becomes TreeViewItems whose Tag holds an
 * OrgNodeInfo, and items of kind d, p or rg get a placeholder child so they can be expanded.
 * Expanding such an item sends the same request with its ID, and the response goes under the node
 * held in the shared parentNode field, which each callback sets just before building items.
 * RoleKind is sent with every request, so it must be set before the control loads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VALRELIO.Workflow.Process.Common;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using VALRELIO.Workflow.Chart;

namespace VALRELIO.Workflow.Designer
{
	public partial class ClRoleTree : UserControl
	{
		public string RoleKind { get; set; }

		/// <summary>
		/// Backing delegate for DoubleClicked: the custom accessors combine handlers into it and
		/// remove them from it, and tviNode_MouseLeftButtonUp invokes it directly.
		/// </summary>
		EventHandler fh;
		public event System.EventHandler DoubleClicked
		{
			add
			{
				EventHandler prevHandler = fh;
				EventHandler newHandler = (EventHandler)System.Delegate.Combine(prevHandler, value);
				fh = newHandler;
			}
			remove
			{
				EventHandler prevHandler = fh;
				EventHandler newHandler = (EventHandler)System.Delegate.Remove(prevHandler, value);
				fh = newHandler;
			}
		}

		VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult selOrgKindModel;
		/// <summary>
		/// Position and time of the previous left-button release on a leaf; clickTime starts at its
		/// default value, so the first release can never count as a double click.
		/// </summary>
		Point upPoint = new Point(0, 0);
		TreeViewItem parentNode;
		DateTime clickTime;

		public ClRoleTree()
		{
			InitializeComponent();

			Loaded += new RoutedEventHandler(ControlRoleTree_Loaded);

		}

		#region Init
		void ControlRoleTree_Loaded(object sender, RoutedEventArgs e)
		{
		   GetRoleTreeViewInfo(null);
		}

		/// <summary>
		/// An item whose Loaded is already true is skipped; otherwise its placeholder is cleared
		/// before the request so the response replaces it.
		/// </summary>
		void GetRoleTreeViewInfo(TreeViewItem parentNode)
		{
		   AppStaticWebRequest jsonGwr = new AppStaticWebRequest();
		   this.parentNode = parentNode;
		   if (parentNode != null)
		   {
			   if (((OrgNodeInfo)parentNode.Tag).Loaded)
				   return;

			   parentNode.Items.Clear();

			   OrgNodeInfo curTreeNode = parentNode.Tag as OrgNodeInfo;
			   // The callback sets parentNode again because another expansion may have overwritten
			   // the field while this request was pending.
			   jsonGwr.GetOrgChildren(r => { this.parentNode = parentNode; AfterGetOrgChildren(r); }, curTreeNode.ID, RoleKind);
		   }
		   else
			   jsonGwr.GetOrgChildren(r => { this.parentNode = null; AfterGetOrgChildren(r); }, "", RoleKind);

		}

		void AfterGetOrgChildren(VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[] result)
		{
		   foreach (var item in result)
		   {
			   TreeViewItem treeViewItem = new TreeViewItem();
			   // Every item starts with Loaded true; the expandable kinds below set it to false so
			   // that their first expansion fetches their children.
			   treeViewItem.Tag = new OrgNodeInfo { Loaded = true, FullID = item.FullID, ID=item.ID, FullName = item.FullName, Name = item.Name, Kind = item.Kind};
			   treeViewItem.Header = TVAddImg(item.Name, "images/dialogImages/male.png");

			   // Kind is lowered before comparing, so case does not matter; an unlisted kind keeps
			   // the male.png header and gets neither expansion nor click handling.
			   switch (item.Kind.ToLower())
			   {
				   case "d":
					   {
						   treeViewItem.Header = TVAddImg(item.Name, "images/dialogImages/dept.png");
						   ((OrgNodeInfo)treeViewItem.Tag).Loaded = false;
						   // The empty placeholder child makes the expand arrow appear before any
						   // children are known.
						   treeViewItem.Items.Add(new TreeViewItem());
						   treeViewItem.Expanded += new RoutedEventHandler(tviNode_Expanded);
						   break;
					   }
				   case "p":
					   {
						   treeViewItem.Header = TVAddImg(item.Name, "images/dialogImages/post.png");
						   ((OrgNodeInfo)treeViewItem.Tag).Loaded = false;
						   treeViewItem.Items.Add(new TreeViewItem());
						   treeViewItem.Expanded += new RoutedEventHandler(tviNode_Expanded);
						   break;
					   }
				   case "s":
					   {
						   treeViewItem.Header = TVAddImg(item.Name, "images/dialogImages/male.png");
						   // Only kinds s and r get the release handler, so only they can raise
						   // DoubleClicked.
						   treeViewItem.MouseLeftButtonUp +=new MouseButtonEventHandler(tviNode_MouseLeftButtonUp);
						   break;
					   }
				   case "rg":
					   {
						   treeViewItem.Header = TVAddImg(item.Name, "images/dialogImages/role_group.png");
						   ((OrgNodeInfo)treeViewItem.Tag).Loaded = false;
						   treeViewItem.Items.Add(new TreeViewItem());
						   treeViewItem.Expanded += new RoutedEventHandler(tviNode_Expanded);
						   break;
					   }
				   case "r":
					   {
						   treeViewItem.Header = TVAddImg(item.Name, "images/dialogImages/role.png");
						   treeViewItem.MouseLeftButtonUp += new MouseButtonEventHandler(tviNode_MouseLeftButtonUp);
						   break;
					   }
				   default:
					   break;
			   }

			   if(parentNode==null)
				   this.roleTreeView.Items.Add(treeViewItem);
			   else
				   this.parentNode.Items.Add(treeViewItem);
		   }
		   // After every response the first top-level item is expanded; when it is an expandable
		   // kind this fires its Expanded handler, so the level below it loads without a click,
		   // and later calls find it already loaded.
		   TreeViewItem tviRootNode = this.roleTreeView.Items.Count > 0 ? this.roleTreeView.Items[0] as TreeViewItem : null;
		   if (tviRootNode != null)
			   tviRootNode.IsExpanded = true;
		}

		void tviNode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Example: a release at (100,50) followed within AppStatic.DBClickTime by one at
			// (102,51) differs by 2 and 1, both under 3, so the event fires; a move of 3 pixels on
			// either axis does not.
			Point movePoint      = e.GetPosition(Application.Current.RootVisual as UIElement);
			TimeSpan timeSpan    = DateTime.Now - clickTime;
			double movePointX    = Math.Abs(upPoint.X - movePoint.X);
			double movePointY    = Math.Abs(upPoint.Y - movePoint.Y);

			if (timeSpan < AppStatic.DBClickTime && movePointX < 3 && movePointY < 3)
			{
				if (fh != null)
				{
					fh(this, new EventArgs());
				}
			}

			// Stored after every release, whether or not the event fired, so a third quick release
			// is checked against the second.
			upPoint   = movePoint;
			clickTime = DateTime.Now;
		}

		DockPanel TVAddImg(string name, string imgPath)
		{
		   DockPanel stackPanel = new DockPanel();

		   TextBlock textBlock = new TextBlock();
		   textBlock.Text = String.IsNullOrEmpty(name) ? "" : name;
		   textBlock.VerticalAlignment = VerticalAlignment.Center;

		   System.Windows.Controls.Image img = new System.Windows.Controls.Image();
		   img.Stretch = Stretch.None;

		   // Resource URI into the VALRELIO.Workflow.Designer assembly, with imgPath relative to
		   // its root.
		   string imgUri = "/VALRELIO.Workflow.Designer;component/" + imgPath;
		   img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imgUri, UriKind.RelativeOrAbsolute));

		   stackPanel.Children.Add(img);
		   stackPanel.Children.Add(textBlock);

		   return stackPanel;
		}

		void tviNode_Expanded(object sender, RoutedEventArgs e)
		{
		   TreeViewItem treeViewItem = (TreeViewItem)sender;
		   // Loaded is set true right after the request is sent, so collapsing and expanding again
		   // does not fetch a second time, even before the response arrives.
		   GetRoleTreeViewInfo(treeViewItem);

		   OrgNodeInfo orgNodeInfo = treeViewItem.Tag as OrgNodeInfo;
		   if (orgNodeInfo != null)
		   {
			   orgNodeInfo.Loaded = true;
		   }
		}

		#endregion
	}
}
