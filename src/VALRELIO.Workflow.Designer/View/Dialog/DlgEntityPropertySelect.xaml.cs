/*
 * Lets the user pick one entity property from a tree and passes its display text and dotted path
 * to DoBack subscribers. On load it gathers the entities visible from the current node, walking up
 * through its containers to the process. It then asks the server for the first entity's
 * properties. When they arrive, the tree is built with that entity expanded and the other entities
 * collapsed behind a placeholder child. Expanding another entity fetches its properties
 * asynchronously into the item held in parentNode. A double-click on a property, or the OK button,
 * runs Save, which raises the callback and closes the dialog.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Designer.Base.Web;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;

#endregion

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgEntityPropertySelect : MyDlgChildWindow
    {
        /// <summary>
        /// Position of the previous left-button release, in root-visual coordinates; together with
        /// clickTime it lets the tree detect a double-click by hand.
        /// </summary>
        private Point upPoint = new Point(0, 0);
        /// <summary>
        /// Receives the chosen property's display text, such as "Total(Amount)", and its path, such
        /// as "Order.Amount".
        /// </summary>
        public delegate void DothingCallBack(string name, string value);

        /// <summary>
        /// Time of the previous left-button release; the next release compares against it using
        /// AppStatic.DBClickTime.
        /// </summary>
        private DateTime clickTime;
        /// <summary>
        /// Entity item that EntityPropertiesList fills; it is set before each property request and
        /// set again when that request's response arrives.
        /// </summary>
        private TreeViewItem parentNode;
        /// <summary>
        /// Backing delegate for DoBack; Save invokes it directly.
        /// </summary>
        private DothingCallBack et;

        public event DothingCallBack DoBack
        {
            add { et += value; }
            remove { et -= value; }
        }

        /// <summary>
        /// GetEntityJoinPropertyByRule reads this for the first entity and for every entity loaded
        /// later, so it must be set before the dialog loads.
        /// </summary>
        public bool IsEntityJoinProperty { get; set; }//录入表单的时候过滤实体属性 实体关联只显示关联属性

        public DlgEntityPropertySelect()
        {
            InitializeComponent();
            MouseRightButtonDown += CloseRightKey;
            Loaded += DlgEntityPropertySelect_Loaded;
        }

        /// <summary>
        /// Marking the right button handled stops the event from bubbling, so Silverlight's
        /// built-in context menu does not open over the dialog.
        /// </summary>
        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void DlgEntityPropertySelect_Loaded(object sender, RoutedEventArgs e)
        {
           // GetEntitys also registers each entity it finds in
           // EntityAndPropertytransfers.CurrentNodeEntity.
           Entity firEntity= GetEntitys().FirstOrDefault();
            if(firEntity==null)
            {
                // With no entities, the tree shows one message item ("no data, check the entity
                // configuration") and no request is made.
                TreeViewItem newTvEntityItem = null;
                newTvEntityItem = new TreeViewItem();
                newTvEntityItem.Header = "无数据，请检查实体配置";
                entityTV.Items.Add(newTvEntityItem);
                return;
            }
            AppStaticWebRequest request= new AppStaticWebRequest();
        
             // The response arrives later through SetfirstEntityProperylst; until then the tree
             // stays empty, and it stays empty if the response list is null.
             request.GetPropertyByEntityFullName(SetfirstEntityProperylst, firEntity.Ref,"");
        }

        /// <summary>
        /// Property nodes of the first entity; rebuilt on each response and turned into tree items
        /// by AddFirstEnityPropery.
        /// </summary>
        List<TreeNode>  firstEntityProperylst=new List<TreeNode>();
        private void SetfirstEntityProperylst(List<SimpleEntity> list)
        {
            if (list == null)
            {
                return;
            }
         List<SimpleEntity>   Temlist =GetEntityJoinPropertyByRule(list);

         Entity firEntity = GetEntitys().FirstOrDefault();
            // Only the last dot-separated part of the Ref is kept: a Ref of "A.B.Order" gives
            // "Order", and a Ref without dots is kept whole.
            string[] strRef = firEntity.Ref.Split('.');
                    string tmpstrRef = "";
                    tmpstrRef = strRef[strRef.Length - 1];
         firstEntityProperylst.Clear();
         TreeNode newTN = null;
         foreach (var item in Temlist)
         {
             newTN = new TreeNode();
             newTN.SrcSource = item;
             newTN.TypeName = "property";
             // Display text is Alias(Name), or Name(Name) when there is no alias: alias "Total" on
             // property "Amount" gives "Total(Amount)", and no alias gives "Amount(Amount)".
             newTN.AliasNAME = string.IsNullOrEmpty(item.Alias) ? item.Name + "(" + item.Name + ")" : item.Alias + "(" + item.Name + ")";
             // Path later passed to DoBack: the entity's short name plus the property name, e.g.
             // "Order.Amount".
             newTN.ValueData = firEntity == null ? "" : tmpstrRef + "." + item.Name;
             newTN.description = item.Description;
             firstEntityProperylst.Add(newTN);
         }
        
            // The tree is built only after the first entity's properties are ready, because the
            // expanded first item is filled from firstEntityProperylst.
            BindEntityProperty(entityTV); 
        
        }
        /// <summary>
        /// When IsEntityJoinProperty is set, keeps only entries whose OppositeType is "1", in their
        /// original order; otherwise returns the given list instance itself, unfiltered.
        /// </summary>
        private List<SimpleEntity> GetEntityJoinPropertyByRule(List<SimpleEntity> list)
        {
            List<SimpleEntity> returnlst = new List<SimpleEntity>(); ;
            if (IsEntityJoinProperty)
            {
                foreach (var item in list)
                {
                    if (!string.IsNullOrEmpty(item.OppositeType) && item.OppositeType == "1")
                    {
                       returnlst.Add(item);
                    }
                }
        
            }
            else
            {
                returnlst = list;
            }

            return returnlst;
        
        }

        /// <summary>
        /// Adds one top-level item per entity, in GetEntitys order. Only the first item is built
        /// with its properties and marked Loaded, so expanding it never starts a request. The
        /// tree's MouseLeftButtonUp handler is attached here once per call.
        /// </summary>
        private void BindEntityProperty(TreeView entityTV)
        {
            entityTV.MouseLeftButtonUp += entityPropertyTV_MouseLeftButtonUp;
            List<Entity> entitys = GetEntitys();
            if (entitys.Count > 0)
            {
                Entity entity = entitys[0];
                if (entity == null)
                {
                    return;
                }
                TreeNode newTN = new TreeNode();
                newTN.TypeName = "entity";
                newTN.AliasNAME = entity.Alias;
                string[] strRef = entity.Ref.Split('.');
                string tmpstrRef = "";
                tmpstrRef = strRef[strRef.Length - 1];
                newTN.ValueData = tmpstrRef;
                newTN.FullValueData = entity.Ref;
                newTN.Loaded = true;

                TreeViewItem newTvEntityItem = new TreeViewItem();
                // Sylib.TVAddImg returns the header as a panel holding an icon and the text; the
                // expand and collapse handlers rely on finding that TextBlock again.
                newTvEntityItem.Header = Sylib.TVAddImg(string.IsNullOrEmpty(entity.Alias) ? newTN.ValueData + "(" + newTN.ValueData + ")" : entity.Alias + "(" + newTN.ValueData + ")", "images/dialogImages/folderclosed.png");
                newTvEntityItem.Expanded += newTvEntityItem_Expanded;
                newTvEntityItem.Collapsed += newTvEntityItem_Collapsed;
                newTvEntityItem.DataContext = newTN;
                // Expanded before it is added, so the first entity shows its properties straight
                // away.
                newTvEntityItem.IsExpanded = true;
                AddFirstEnityPropery(newTvEntityItem);
                entityTV.Items.Add(newTvEntityItem);
            }
            // The remaining entities start collapsed and unloaded; their properties are fetched on
            // first expand.
            for (int i = 1; i < entitys.Count; i++)
            {
                Entity entity = entitys[i];
                if (entity == null)
                {
                    return;
                }
                TreeNode newTN = new TreeNode();
                newTN.TypeName = "entity";
                newTN.AliasNAME = entity.Alias;
                string[] strRef = entity.Ref.Split('.');
                string tmpstrRef = "";
                tmpstrRef = strRef[strRef.Length - 1];
                newTN.ValueData = tmpstrRef;
                newTN.FullValueData = entity.Ref;
                TreeViewItem newTvEntityItem = new TreeViewItem();
                // Empty placeholder child, so the item shows an expander; GetTvEntityInfo clears
                // it before adding the real properties.
                newTvEntityItem.Items.Add(new TreeViewItem());
                newTvEntityItem.Header = Sylib.TVAddImg(string.IsNullOrEmpty(entity.Alias) ? newTN.ValueData + "(" + newTN.ValueData + ")" : entity.Alias + "(" + newTN.ValueData + ")", "images/dialogImages/folderclosed.png");
                newTvEntityItem.Expanded += newTvEntityItem_Expanded;
                newTvEntityItem.Collapsed += newTvEntityItem_Collapsed;
                newTvEntityItem.DataContext = newTN;
                entityTV.Items.Add(newTvEntityItem);
            }
        }

        /// <summary>
        /// A release counts as the second click of a double-click when it comes within
        /// AppStatic.DBClickTime of the previous release and within 3 pixels of it on both axes.
        /// For example, releases at (100,50) and (101,52) qualify if they are close enough in time,
        /// but (100,50) then (104,50) do not.
        /// </summary>
        private void entityPropertyTV_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point mousePoint = e.GetPosition(Application.Current.RootVisual);

            if (((TimeSpan)(DateTime.Now - clickTime)) < VALRELIO.Workflow.Chart.AppStatic.DBClickTime
                &&
                Math.Abs(upPoint.X - mousePoint.X) < 3 &&
                Math.Abs(upPoint.Y - mousePoint.Y) < 3)
            {
                // Only property items save on a double-click; double-clicking an entity item does
                // nothing here.
                var tvitem2 = entityTV.SelectedItem as TreeViewItem;
                TreeNode node = null;
                if (tvitem2 != null)
                {
                    node = tvitem2.DataContext as TreeNode;
                }

                if (node != null)
                {
                    if (node.TypeName == "property")
                    {
                        Save();
                    }
                }
            }
            // Updated on every release, so the next release is measured against this one.
            upPoint = mousePoint;
            clickTime = DateTime.Now;
        }
        /// <summary>
        /// Swaps the header to the open-folder icon while keeping its text, then starts loading
        /// properties if needed.
        /// </summary>
        private void newTvEntityItem_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;
            DockPanel dock = (DockPanel)item.Header;
            TextBlock textBox = null;
            for (int j = 0; j <= VisualTreeHelper.GetChildrenCount(dock) - 1; j++)
            {
                var child = VisualTreeHelper.GetChild(dock, j);
                textBox = child as TextBlock;
                if (textBox != null)
                {
                    break;
                }
            }
            TreeViewItem ts = (TreeViewItem)sender;
            ts.Header = Sylib.TVAddImg(textBox.Text, "images/dialogImages/folderOpen.png");
            // This runs before Loaded is set below, so the first expand still fetches. Later
            // expands find Loaded true and skip the request, even if the first response has not
            // arrived yet.
            GetTvEntityInfo(item);
            TreeNode ttn = item.DataContext as TreeNode;
            if (ttn != null)
            {
                ttn.Loaded = true;
            }
        }
        /// <summary>
        /// Does nothing for items already loaded; otherwise replaces the placeholder child with
        /// properties fetched by the entity's full Ref.
        /// </summary>
        private void GetTvEntityInfo(TreeViewItem parentNode)
        {
            this.parentNode = parentNode;
            if (parentNode != null)
            {
                if (((TreeNode)parentNode.DataContext).Loaded)
                {
                    return;
                }
                parentNode.Items.Clear();
                TreeNode treeNode = parentNode.DataContext as TreeNode;
                AppStaticWebRequest request = new AppStaticWebRequest();
                // The callback resets parentNode to this item before filling it, because another
                // entity may have been expanded while the request was pending and changed the
                // shared field.
                request.GetPropertyByEntityFullName(list => { this.parentNode = parentNode; EntityPropertiesList(list); }, treeNode.FullValueData, "");
            }
        }

        /// <summary>
        /// Adds one child item per filtered property under parentNode; a null list leaves the item
        /// empty, since its placeholder was already cleared.
        /// </summary>
        private void EntityPropertiesList(List<SimpleEntity> list)
        {
            if (list == null)
            {
                return;
            }
            List<SimpleEntity>   Temlist =GetEntityJoinPropertyByRule(list);
            TreeNode tn = (TreeNode)parentNode.DataContext;
            foreach (var item in Temlist)
            {
                TreeNode newTN = new TreeNode();
                newTN.TypeName = "property";
                newTN.SrcSource = item;
                newTN.AliasNAME = string.IsNullOrEmpty(item.Alias) ? item.Name + "(" + item.Name + ")" : item.Alias + "(" + item.Name + ")";
                // The path prefix is the parent entity's short name, giving e.g. "Order.Amount".
                newTN.ValueData = tn == null ? "" : tn.ValueData + "." + item.Name;
                newTN.description = item.Description;
                TreeViewItem newTvEntityItem = new TreeViewItem();
                // Plain text header, unlike entity items, because property items have no children
                // and never expand.
                newTvEntityItem.Header = string.IsNullOrEmpty(item.Alias) ? item.Name + "(" + item.Name + ")" : item.Alias + "(" + item.Name + ")";
                newTvEntityItem.DataContext = newTN;
                parentNode.Items.Add(newTvEntityItem);
            }
        }
        /// <summary>
        /// Mirror of the expand handler: restores the closed-folder icon and keeps the text; loaded
        /// properties stay in place.
        /// </summary>
        private void newTvEntityItem_Collapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;
            DockPanel dock = (DockPanel)item.Header;
            TextBlock textBox = null;
            for (int j = 0; j <= VisualTreeHelper.GetChildrenCount(dock) - 1; j++)
            {
                var child = VisualTreeHelper.GetChild(dock, j);
                textBox = child as TextBlock;
                if (textBox != null)
                {
                    break;
                }
            }
            TreeViewItem ts = (TreeViewItem)sender;
            ts.Header = Sylib.TVAddImg(textBox.Text, "images/dialogImages/folderclosed.png");
        }
            /// <summary>
            /// 给实体结点加上第一个实体的属性
            /// </summary>
            /// <param name="newTvEntityItem"></param>
        private void AddFirstEnityPropery(TreeViewItem newTvEntityItem)
        {
            // Reuses the TreeNodes as DataContext, so their TypeName "property" lets Save accept
            // these items.
            foreach (var item in firstEntityProperylst)
            {
                TreeViewItem newTvEntityItem1 = new TreeViewItem();
                newTvEntityItem1.Header = item.AliasNAME;
                newTvEntityItem1.DataContext = item;
                newTvEntityItem.Items.Add(newTvEntityItem1);
            }
        
        }
        /// <summary>
        /// Collects entities from node and, recursively, from each enclosing container up to and
        /// including the process. Only ProcessNodeContainer and SubProcess nodes contribute their
        /// own Entities. Entries are deduplicated by Ref, and nearer levels are added first, so an
        /// entity defined in an inner container wins over one with the same Ref further out.
        /// </summary>
        private List<Entity> GetAllEntitys(Node node=null)
        {
            if (node==null)
            {
                // Without an argument, the walk starts at the node being edited.
                node = CurrentWinInfo.CloneNode;
            }
           
            List<string> expressionLst = new List<string>();
            List<Entity> entityList = new List<Entity>();
            if (node is ProcessNodeContainer || node is SubProcess)
            {
                var tmpEntitys = new Entity[node.Entities.Count];
                node.Entities.CopyTo(tmpEntitys);
                for (int i = 0; i < tmpEntitys.Length; i++)
                {
                    if (!expressionLst.Contains(tmpEntitys[i].Ref))
                    {
                        expressionLst.Add(tmpEntitys[i].Ref);
                        entityList.Add(tmpEntitys[i]);
                    }
                }
            }
            // The process is the top of the chain, so recursion stops there.
            if (!(node is Process.Process))
            {
                var entitys = GetAllEntitys(node.Container);
                for (int i = 0; i < entitys.Count; i++)
                {
                    if (!expressionLst.Contains(entitys[i].Ref))
                    {
                        expressionLst.Add(entitys[i].Ref);
                        entityList.Add(entitys[i]);
                    }
                }        
            }                      
            return entityList;
        }

        /// <summary>
        /// Returns the collected entities and adds any whose Ref is not yet in
        /// EntityAndPropertytransfers.CurrentNodeEntity, so repeated calls never add the same Ref
        /// twice.
        /// </summary>
        private List<Entity> GetEntitys()
        {
            List<Entity> tmpEntitys = GetAllEntitys();
            foreach (var item in tmpEntitys)
            {
                Entity Source = EntityAndPropertytransfers.CurrentNodeEntity.FirstOrDefault(p => p.Ref == item.Ref);
                if (Source == null)
                {
                    EntityAndPropertytransfers.CurrentNodeEntity.Add(item);
                }
            }

            return tmpEntitys;
        }

        /// <summary>
        /// Only a selected property item is accepted: it raises DoBack with AliasNAME and ValueData
        /// and then closes with DialogResult true. Selecting an entity, or nothing, shows a warning
        /// and keeps the dialog open.
        /// </summary>
        private void Save()
        {
            var selTvItem = entityTV.SelectedItem as TreeViewItem;
            TreeNode node = null;
            if (selTvItem != null)
            {
                node = selTvItem.DataContext as TreeNode;
            }

            if (node != null)
            {
                if (node.TypeName == "property")
                {
                    if (et != null)
                    {

                        et.Invoke(node.AliasNAME, node.ValueData);
                    }

                }
                else
                {
                    MessageBoxWindow msgw = new MessageBoxWindow("提示信息", "只能选择实体属性！", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    msgw.Show();
                    // The overlay call receives the current parent window, or the unit window when
                    // no parent window is set.
                    ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, msgw);
                    return;
                }
            }
            else
            {
                MessageBoxWindow msgw = new MessageBoxWindow("提示信息", "请选择实体属性！", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                msgw.Show();
                ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, msgw);
                return;
            }
            DialogResult = true;
        }
        private void OKButton_Click(object sender, RoutedEventArgs e)//确认
        {
            Save();

        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)//取消
        {
            DialogResult = false;
        }

        /// <summary>
        /// Escape closes without raising DoBack, just like Cancel.
        /// </summary>
        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                DialogResult = false;
            }
        }
    }

    /// <summary>
    /// Tree node model holding a type name, display and value names, the source object and child
    /// elements; ChildLst starts as an empty list.
    /// </summary>
    public class TreeElement
    {
        public bool Loaded;
        public bool IsLeaf;
        public string TypeName { get; set; }
        public string State { get; set; }
        public string Icon { get; set; }
        public string Name { get; set; }
        public string AliasNAME { get; set; }
        public string ValueFullName { get; set; }
        public string ValueSimpName { get; set; }
        public object Source;
        public List<TreeElement> ChildLst = new List<TreeElement>();
    }
}
