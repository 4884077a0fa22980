/*
 * Builds the expression editor, a tree of insertable items beside a rich text box, and writes the
 * chosen items into the text at the caret. When the control first loads, the current node's
 * entities are collected from it and its containers. The first entity's properties are fetched,
 * then a function catalog XML is downloaded from beside the hosting page. Only when that download
 * finishes is the tree filled: either entity events, or entities plus node variables, and then the
 * parsed function catalogs. Deeper entity levels load lazily on expansion, with the shared
 * parentNode field steering each asynchronous reply to the item that asked for it. Double-clicking
 * an item or pressing add inserts its ValueData, and for functions it also inserts a
 * comma-separated argument list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml;
using System.Xml.Linq;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Designer
{
    public partial class ClExpression : UserControl
    {
        /// <summary>
        /// Tree item that the next property reply should fill. It is overwritten on every
        /// expansion, so each request's callback resets it to its own item before filling.
        /// </summary>
        TreeViewItem parentNode = null;
        /// <summary>
        /// Time of the previous left-button release on the tree. Together with upPoint it is used
        /// to detect a double-click.
        /// </summary>
        DateTime clickTime;
        /// <summary>
        /// Guards the Loaded handler so the initial text and the tree are built once. Loaded can be
        /// raised again whenever the control re-enters the visual tree.
        /// </summary>
        bool isFristLoad = true;
        public List<TreeNode> SrctreeNodeEntityEventsLst { get; set; }
        public bool IsEntityEvent { get; set; }
        public string FunctionType { get; set; }
        Point upPoint = new Point(0, 0);
        string templateType = "";
        TreeViewItem selTreeViewItemEntity;
        /// <summary>
        /// Property nodes of the first entity, filled by SetFirstEntityPropertyTvitem before the
        /// tree is bound. BindEntity copies them under the first entity so that entity needs no
        /// lazy load.
        /// </summary>
        List<TreeNode> firstEntityProperylst = new List<TreeNode>();
        List<TreeNode> srcTreeObjectlst;
        /// <summary>
        /// Request helper for the initial load and for top-level entity expansions. Relation
        /// expansions create their own local instance instead.
        /// </summary>
        AppStaticWebRequest webRequest;
        /// <summary>
        /// Write-only switch that shows or collapses the save-template button.
        /// </summary>
        public bool IsSaveTemplate
        {
            set
            {
                btnSaveTemplate.Visibility = value == true ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Shows or collapses the expression-name button and remembers the value so it can be read
        /// back.
        /// </summary>
        public bool IsBtnName
        {
            get { return _isBtnName; }
            set
            {
                _isBtnName = value;
                btnExpressName.Visibility = _isBtnName == true ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        private bool _isBtnName = false;
        public string Expression { get; set; }

        public Expression ExpressionKeyValue { get; set; }

        public Condition SrcCondition { get; set; }

        /// <summary>
        /// The mouse-up handler is attached in code rather than in markup, and loading is deferred
        /// to Loaded so that properties set by the caller after construction, such as FunctionType
        /// or SrcCondition, are already in place.
        /// </summary>
        public ClExpression()
        {
            InitializeComponent();
            this.tvExpression.MouseLeftButtonUp += new MouseButtonEventHandler(tvExpression_MouseLeftButtonUp);
            srcTreeObjectlst = new List<TreeNode>();
            this.Loaded += new RoutedEventHandler(ControlExpression_Loaded);
        }

        /// <summary>
        /// Detects a double-click by hand: the release must follow the previous one within
        /// AppStatic.DBClickTime and lie under 3 pixels away on each axis. On a double-click,
        /// property and function nodes are inserted, and so is any node whose source SimpleEntity
        /// has no OppositeEntity, meaning a plain field rather than a relation.
        /// </summary>
        void tvExpression_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(Application.Current.RootVisual);
            if (DateTime.Now - clickTime < AppStatic.DBClickTime && Math.Abs( upPoint.X- p.X)<3 && Math.Abs(upPoint.Y - p.Y)<3)
            {
                var selItem = (TreeViewItem)tvExpression.SelectedItem;
                if (selItem != null)
                {
                    var treeNode = selItem.DataContext as TreeNode;
                    if (treeNode != null)
                    {
                        if (treeNode.TypeName == "property" || treeNode.TypeName == "function")
                        {
                            btnAdd_Click(null, null);
                        }
                        else if (treeNode.SrcSource != null)
                        {
                            var srcObj = treeNode.SrcSource as SimpleEntity;
                            if (srcObj != null && string.IsNullOrEmpty(srcObj.OppositeEntity))
                            {
                                btnAdd_Click(null, null);
                            }
                        }
                    }
                }
            }
            // The position and time are recorded on every release, double-click or not, so the
            // next release compares against this one.
            upPoint = p;
            clickTime = DateTime.Now;
        }
        /// <summary>
        /// Returns the hosting page's href up to, but not including, its last slash. For example,
        /// an href ending in "/designer/Default.aspx" yields the part ending in "/designer".
        /// GetData appends the catalog file names to this base.
        /// </summary>
        public static string GetURL()
        {
            // We get a reference to the HTML window that contains SilverLight
            var pageWindow = System.Windows.Browser.HtmlPage.Window as System.Windows.Browser.ScriptObject;
            // Get the .Location attribute of our parent window.
            System.Windows.Browser.ScriptObject loc = pageWindow.GetProperty("location") as System.Windows.Browser.ScriptObject;
            var objHref = loc.GetProperty("href");
            var href = objHref.ToString().Substring(0, objHref.ToString().LastIndexOf('/'));
            return href;
        }
        /// <summary>
        /// Places the existing expression text at the caret, taking it from ExpressionKeyValue and
        /// then from SrcCondition. It then starts the asynchronous chain that builds the tree:
        /// first entity properties, then the function catalog, then binding.
        /// </summary>
        void ControlExpression_Loaded(object sender, RoutedEventArgs e)
        {
            if (isFristLoad == false)
            {
                return;
            }
            isFristLoad = false;
            if (this.ExpressionKeyValue != null)
            {
                txtExpression.Selection.Text = string.IsNullOrEmpty(this.ExpressionKeyValue.Value) ? "" : this.ExpressionKeyValue.Value;
            }
            if (SrcCondition != null)
            {
                txtExpression.Selection.Text = string.IsNullOrEmpty(this.SrcCondition.Value) ? "" : this.SrcCondition.Value;
            }
            // With an entity present, the catalog request waits until the property reply has
            // filled firstEntityProperylst. Otherwise the catalog is requested at once and the
            // tree gets no prefilled entity properties.
            var currEntity = GetEntitys().FirstOrDefault();
            if (currEntity != null)
            {
                webRequest = new AppStaticWebRequest();
                webRequest.GetPropertyByEntityFullName(SetFirstEntityPropertyTvitem, currEntity.Ref);
            }
            else
            {
                GetData();
            }
        }
        /// <summary>
        /// Collects the entities visible from a node, defaulting to CurrentWinInfo.CloneNode. Only
        /// container and subprocess nodes add their own entities. It then recurses into
        /// node.Container until a Process is reached. Entities are deduplicated by Ref, so the
        /// nearest node's entry wins and the first element is the closest entity.
        /// </summary>
        List<Entity> GetEntitys(Node node = null)
        {
            if (node == null)
            {
                node = CurrentWinInfo.CloneNode;
            }
            List<string> entityPropertyvalue = new List<string>();
            List<Entity> entitylst = new List<Entity>();
            // Entities are copied into an array first and walked from it, so duplicates with the
            // same Ref are skipped in order.
            if (node is ProcessNodeContainer || node is VALRELIO.Workflow.Process.Activities.SubProcess)
            {
                Entity[] pName = new Entity[node.Entities.Count];
                node.Entities.CopyTo(pName);
                for (int i = 0; i < pName.Length; i++)
                {
                    if (!entityPropertyvalue.Contains(pName[i].Ref))
                    {
                        entityPropertyvalue.Add(pName[i].Ref);
                        entitylst.Add(pName[i]);
                    }
                }
            }
            // The Process is the top of the chain, so recursion stops there. Every other node
            // merges its container's entities after its own.
            if ((node is VALRELIO.Workflow.Process.Process) == false)
            {
                List<Entity> list = this.GetEntitys(node.Container);
                for (int i = 0; i < list.Count; i++)
                {
                    if (!entityPropertyvalue.Contains(list[i].Ref))
                    {
                        entityPropertyvalue.Add(list[i].Ref);
                        entitylst.Add(list[i]);
                    }
                }
            }
            return entitylst;
        }
        /// <summary>
        /// Chooses the catalog file by FunctionType: "Org" reads the org function catalog, and any
        /// other value reads the general one. Both sit next to the hosting page. The reply is
        /// handled asynchronously by Appclient_OpenReadCompleted, which also builds the rest of the
        /// tree.
        /// </summary>
        private void GetData()
        {
           
                Uri uri;
                if (FunctionType == "Org")
                {
                    uri = new Uri(GetURL() + "/script-org-function.xml", UriKind.RelativeOrAbsolute);
                }
                else
                {
                    uri = new Uri(GetURL() + "/script-function.xml", UriKind.RelativeOrAbsolute);
                }
                WebClient appclient = new WebClient();
                appclient.OpenReadAsync(uri);
                appclient.OpenReadCompleted += new OpenReadCompletedEventHandler(Appclient_OpenReadCompleted);
         
        }
        /// <summary>
        /// Reply handler for the first entity's properties. A null list skips straight to loading
        /// the catalog. Otherwise each property becomes a "property" node whose ValueData is the
        /// entity's last Ref segment plus the property name. For example, Ref "A.B.Order" with
        /// property "Id" gives "Order.Id".
        /// </summary>
        private void SetFirstEntityPropertyTvitem(List<SimpleEntity> list)
        {
            if (list == null)
            {
                GetData();
                return;
            }
            var currEntity = GetEntitys().FirstOrDefault();
            var temp = currEntity.Ref.Split('.');
            var temp1 = "";
            temp1 = temp[temp.Length - 1];
            // Cleared before refilling so that a repeated reply does not duplicate the prefilled
            // properties.
            firstEntityProperylst.Clear();
            foreach (var item in list)
            {
                var newItem = new TreeNode();
                newItem.TypeName = "property";
                newItem.SrcSource = item;
                // Labels read "Alias(Name)", falling back to "Name(Name)" when no alias is set.
                // The same pattern is used by every property label in this control.
                newItem.AliasNAME = string.IsNullOrEmpty(item.Alias) ? item.Name + "(" + item.Name + ")" : item.Alias + "(" + item.Name + ")";
                newItem.ValueData = currEntity == null ? "" : temp1 + "." + item.Name;
                newItem.description = item.Description;
                firstEntityProperylst.Add(newItem);
            }
            // The catalog is requested only after the properties are stored, because binding
            // happens in the catalog reply and needs this list.
            GetData();
        }
        /// <summary>
        /// Adds the entity roots, then a fixed root holding the variables from
        /// EntityAndPropertytransfers.CurrentNodeAndProcessProperty. That root is added only when
        /// the list is non-empty.
        /// </summary>
        private void BindPropertyEntity()
        {
            BindEntity();
            if (EntityAndPropertytransfers.CurrentNodeAndProcessProperty != null && EntityAndPropertytransfers.CurrentNodeAndProcessProperty.Count > 0)
            {
                // Tag "Root" marks folder items. btnAdd_Click refuses to insert them, and the
                // selection handler clears the parameter grid for them.
                var tvItrarator = new TreeViewItem { Header = Sylib.TVAddImg("变量", "images/dialogImages/folderclosed.png"), Tag = "Root" };
                tvItrarator.Collapsed += new RoutedEventHandler(RootProperty_Collapsed);
                tvItrarator.Expanded += new RoutedEventHandler(RootProperty_Expanded);
                tvExpression.Items.Add(tvItrarator);
                tvItrarator.IsExpanded = true;
                foreach (var item in EntityAndPropertytransfers.CurrentNodeAndProcessProperty)
                {
                     // Variables insert their ID as ValueData, while the label shows the name with
                     // the ID in brackets, falling back to the ID alone.
                     var treeNode= new TreeNode()
                     {
                         TypeName="property",
                         AliasNAME = string.IsNullOrEmpty(item.Name) ? (item.ID + "(" + item.ID + ")" ) : (item.Name +"("+item.ID+")" ),
                         ValueData = item.ID, description = item.Description
                     };
                  
                    TreeViewItem newTVItem = new TreeViewItem()
                    {
                        Header = string.IsNullOrEmpty(item.Name) ? (item.ID + "(" + item.ID + ")") : (item.Name + "(" + item.ID + ")"),
                        DataContext = treeNode
                    };
                    tvItrarator.Items.Add(newTVItem);
                }
            }
        }
        /// <summary>
        /// The first entity is shown expanded, with its properties already filled and Loaded set,
        /// so expanding it never triggers a request. Every later entity gets an empty placeholder
        /// child so its expander appears. Its properties are fetched on first expansion through
        /// newTvEntityItem_Expanded and GetTvEntityInfo.
        /// </summary>
        private void BindEntity()
        {
            var entityData = GetEntitys();
            if (entityData.Count > 0)
            {
                var obj = entityData[0];
               
                if (obj != null&&!string.IsNullOrEmpty(obj.Ref))
                {
                    //实体
                    var treeNode = new TreeNode()
                    {
                        TypeName="entity",
                        AliasNAME = obj.Alias
                    };
                    var temp = obj.Ref.Split('.');
                    var temp1 = "";
                    temp1 = temp[temp.Length - 1];
                    // ValueData holds only the last Ref segment, used as the prefix of inserted
                    // paths. FullValueData keeps the full Ref, which is needed to request the
                    // entity's properties.
                    treeNode.ValueData = temp1;
                    treeNode.FullValueData = obj.Ref;
                    treeNode.Loaded = true;
                    TreeViewItem newTvEntityItem = new TreeViewItem()
                    {
                        Header = Sylib.TVAddImg(string.IsNullOrEmpty(obj.Alias) ? (treeNode.ValueData + "(" + treeNode.ValueData + ")") : (obj.Alias + "(" + treeNode.ValueData + ")")
                        , "images/dialogImages/folderclosed.png")
                    };
                    newTvEntityItem.Expanded += new RoutedEventHandler(newTvEntityItem_Expanded);
                    newTvEntityItem.Collapsed += new RoutedEventHandler(newTvEntityItem_Collapsed);
                    newTvEntityItem.DataContext = treeNode;
                    newTvEntityItem.IsExpanded = true;
                    AddFirstEnityPropery(newTvEntityItem);
                    tvExpression.Items.Add(newTvEntityItem);
                }

            }
            for (int i = 1; i < entityData.Count; i++)
            {
                var obj = entityData[i];
                if (obj != null && !string.IsNullOrEmpty(obj.Ref))
                {
                    //实体
                    var treeNode = new TreeNode()
                    {
                        TypeName = "entity",
                        AliasNAME = obj.Alias
                    };
                    var temp = obj.Ref.Split('.');
                    var temp1 = "";
                    temp1 = temp[temp.Length - 1];
                    treeNode.ValueData = temp1;
                    treeNode.FullValueData = obj.Ref;
                    TreeViewItem newTvEntityItem = new TreeViewItem();
                    // This placeholder makes the item expandable. GetTvEntityInfo clears it before
                    // adding the real properties.
                    newTvEntityItem.Items.Add(new TreeViewItem());
                    newTvEntityItem.Header = Sylib.TVAddImg(string.IsNullOrEmpty(obj.Alias) ? (treeNode.ValueData + "(" + treeNode.ValueData + ")") : (obj.Alias + "(" + treeNode.ValueData + ")")
                        , "images/dialogImages/folderclosed.png");

                    newTvEntityItem.Expanded += new RoutedEventHandler(newTvEntityItem_Expanded);
                    newTvEntityItem.Collapsed += new RoutedEventHandler(newTvEntityItem_Collapsed);
                    newTvEntityItem.DataContext = treeNode;
                    tvExpression.Items.Add(newTvEntityItem);
                }

            }
        }
        /// <summary>
        /// Copies the prefilled first-entity properties under that entity. Relation-typed ones are
        /// turned into expandable folders.
        /// </summary>
        private void AddFirstEnityPropery(TreeViewItem newTvEntityItem)
        {
            foreach (var item in firstEntityProperylst)
            {
                var newTvItem = new TreeViewItem { Header = item.AliasNAME, DataContext = item };
                AddEntityPropertyChild(newTvItem);
                newTvEntityItem.Items.Add(newTvItem);
            }
        }
        /// <summary>
        /// Turns a property whose SimpleEntity has OppositeType "0", "1" or "2" into an expandable
        /// relation folder. It retypes the node as "entity", gives it a folder-icon header and a
        /// placeholder child, and hooks handlers that load the related entity's properties on
        /// expansion.
        /// </summary>
        private void AddEntityPropertyChild(TreeViewItem newTvItem)
        {
            var treeNode = newTvItem.DataContext as TreeNode;
            if (treeNode == null)
            {
                return;
            }
            if (treeNode.SrcSource != null)
            {
                var srcObj = treeNode.SrcSource as VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity;
                // Other OppositeType values leave the item as a plain leaf whose header is the
                // alias text.
                if (srcObj != null && srcObj.OppositeType == "0" || //分配关系
                                                srcObj.OppositeType == "1" || //一对一
                                                 srcObj.OppositeType == "2") //一对多
                {
                    treeNode.TypeName = "entity";
                    newTvItem.Header = Sylib.TVAddImg(treeNode.AliasNAME, "images/dialogImages/folderclosed.png");
                    newTvItem.Items.Add(new TreeViewItem());
                    newTvItem.Expanded += new RoutedEventHandler(newTvItem_Expanded);
                    newTvItem.Collapsed += new RoutedEventHandler(newTvItem_Collapsed);
                }

            }
        }
        /// <summary>
        /// Finds the first TextBlock inside the DockPanel header built by Sylib.TVAddImg and
        /// rebuilds the header with the same text and the closed-folder icon. Only items whose
        /// header came from TVAddImg get this handler.
        /// </summary>
        void newTvItem_Collapsed(object sender, RoutedEventArgs e)
        {
            var tvEntity = (TreeViewItem)sender;
            var headerDP2 = (DockPanel)tvEntity.Header;
            TextBlock tb2 = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(headerDP2) - 1; i++)
            {
                var obj = VisualTreeHelper.GetChild(headerDP2, i);
                tb2 = obj as TextBlock;
                if (tb2 != null) { break; }
            }
            TreeViewItem tvFile = (TreeViewItem)sender;
            tvFile.Header = Sylib.TVAddImg(tb2.Text, "images/dialogImages/folderclosed.png");
        }

        /// <summary>
        /// Switches the relation folder to the open icon and loads its related entity's properties.
        /// Loaded is set right after the request is issued, so later expansions neither clear the
        /// items nor request them again.
        /// </summary>
        void newTvItem_Expanded(object sender, RoutedEventArgs e)
        {
            var tvEntity = (TreeViewItem)sender;
            var headerDP2 = (DockPanel)tvEntity.Header;
            TextBlock tb2 = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(headerDP2) - 1; i++)
            {
                var obj = VisualTreeHelper.GetChild(headerDP2, i);
                tb2 = obj as TextBlock;
                if (tb2 != null) { break; }
            }
            TreeViewItem tvFile = (TreeViewItem)sender;
            tvFile.Header = Sylib.TVAddImg(tb2.Text, "images/dialogImages/folderOpen.png");
            GetTvEntityPropertyChild(tvEntity);
            var treeNode = tvEntity.DataContext as TreeNode;
            if (treeNode != null)
            {
                treeNode.Loaded = true;
            }
        }
        /// <summary>
        /// Loads the properties of a relation's OppositeEntity on first expansion. An item already
        /// marked Loaded is left as it is. Otherwise the placeholder is cleared and a request is
        /// sent. The callback restores this.parentNode to this item before filling, because another
        /// expansion may have changed the shared field while the reply was pending.
        /// </summary>
        private void GetTvEntityPropertyChild(TreeViewItem parentNode)
        {
            this.parentNode = parentNode;
            if (this.parentNode != null)
            {
                if (((TreeNode)this.parentNode.DataContext).Loaded)
                {
                    return;
                }
                this.parentNode.Items.Clear();
                var treeNode = parentNode.DataContext as TreeNode;
                if (treeNode != null && treeNode.SrcSource != null)
                {
                    var srcObj = treeNode.SrcSource as SimpleEntity;
                    if (srcObj != null && !string.IsNullOrEmpty(srcObj.OppositeEntity))
                    {
                        AppStaticWebRequest webRequest = new AppStaticWebRequest();
                        webRequest.GetPropertyByEntityFullName(list => { this.parentNode = parentNode; EntityPropertiesChildList(list); }, srcObj.OppositeEntity);
                    }

                }
            }
        }
        /// <summary>
        /// Fills this.parentNode with leaf property nodes for a relation. Each ValueData extends
        /// the relation's path, so "Order.Customer" with property "Name" gives
        /// "Order.Customer.Name". These leaves do not go through AddEntityPropertyChild, so nesting
        /// ends at this level. A null list leaves the item empty.
        /// </summary>
        private void EntityPropertiesChildList(List<SimpleEntity> list)
        {
            if (list == null)
            {
                return;
            }
            TreeNode srcNode = (TreeNode)this.parentNode.DataContext;
            foreach (var item in list)
            {
                var newItem = new TreeNode();
                newItem.TypeName = "property";
                newItem.SrcSource = item;
                newItem.AliasNAME = string.IsNullOrEmpty(item.Alias) ? item.Name + "(" + item.Name + ")" : item.Alias + "(" + item.Name + ")";
                newItem.ValueData = srcNode == null ? "" : srcNode.ValueData + "." + item.Name;
                newItem.description = item.Description;
                var newTvItem = new TreeViewItem { Header = string.IsNullOrEmpty(item.Alias) ? item.Name + "(" + item.Name + ")" : item.Alias + "(" + item.Name + ")", DataContext = newItem };
                this.parentNode.Items.Add(newTvItem);
            }
        }
        void newTvEntityItem_Collapsed(object sender, RoutedEventArgs e)
        {
            var tvEntity = (TreeViewItem)sender;
            var headerDP2 = (DockPanel)tvEntity.Header;
            TextBlock tb2 = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(headerDP2) - 1; i++)
            {
                var obj = VisualTreeHelper.GetChild(headerDP2, i);
                tb2 = obj as TextBlock;
                if (tb2 != null) { break; }
            }
            TreeViewItem tvFile = (TreeViewItem)sender;
            tvFile.Header = Sylib.TVAddImg(tb2.Text, "images/dialogImages/folderclosed.png");
        }

        /// <summary>
        /// Same icon switch as for relation folders, but it loads a top-level entity through its
        /// FullValueData. Loaded is then set so the fetch happens once.
        /// </summary>
        void newTvEntityItem_Expanded(object sender, RoutedEventArgs e)
        {
            var tvEntity = (TreeViewItem)sender;
            var headerDP = (DockPanel)tvEntity.Header;
            TextBlock tb = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(headerDP) - 1; i++)
            {
                var obj = VisualTreeHelper.GetChild(headerDP, i);
                tb = obj as TextBlock;
                if (tb != null) { break; }
            }
            TreeViewItem tvFile = (TreeViewItem)sender;
            tvFile.Header = Sylib.TVAddImg(tb.Text, "images/dialogImages/folderOpen.png");
            GetTvEntityInfo(tvEntity);

            var treeNode = tvEntity.DataContext as TreeNode;
            if (treeNode != null)
            {
                treeNode.Loaded = true;
            }
        }
        /// <summary>
        /// Clears the placeholder and requests the entity's properties by its full Ref. The
        /// callback first re-targets this.parentNode at this item, so the reply lands under the
        /// entity that asked for it.
        /// </summary>
        private void GetTvEntityInfo(TreeViewItem parentNode)
        {
            this.parentNode = parentNode;
            if (this.parentNode != null)
            {
                if (((TreeNode)this.parentNode.DataContext).Loaded)
                {
                    return;
                }
                this.parentNode.Items.Clear();
                var treeNode = parentNode.DataContext as TreeNode;
                webRequest = new AppStaticWebRequest();
                webRequest.GetPropertyByEntityFullName(list => { this.parentNode = parentNode; EntityPropertiesList(list); }, treeNode.FullValueData);
            }
        }

        /// <summary>
        /// Adds the fetched properties under an entity. Each node starts typed "entity" with
        /// ValueData "prefix.Name". AddEntityPropertyChild then turns relation-typed ones into
        /// lazily loaded folders, while the rest stay leaves.
        /// </summary>
        private void EntityPropertiesList(List<SimpleEntity> list)
        {
            if (list == null)
            {
                return;
            }
            TreeNode srcNode = (TreeNode)this.parentNode.DataContext;
            foreach (var item in list)
            {
                var newItem = new TreeNode();
                newItem.TypeName = "entity";
                newItem.SrcSource = item;
                newItem.AliasNAME = string.IsNullOrEmpty(item.Alias) ? item.Name + "(" + item.Name + ")" : item.Alias + "(" + item.Name + ")";
                newItem.ValueData = srcNode == null ? "" : srcNode.ValueData + "." + item.Name;
                newItem.description = item.Description;
                var newTvItem = new TreeViewItem { Header = string.IsNullOrEmpty(item.Alias) ? item.Name + "(" + item.Name + ")" : item.Alias + "(" + item.Name + ")", DataContext = newItem };
                AddEntityPropertyChild(newTvItem);
                this.parentNode.Items.Add(newTvItem);
            }
        }

        void newTvNodeItem_Expanded(object sender, RoutedEventArgs e)
        {
            var xlTreeItem = (TreeViewItem)sender;
            var headerDP = (DockPanel)xlTreeItem.Header;
            TextBlock tb = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(headerDP) - 1; i++)
            {
                var obj = VisualTreeHelper.GetChild(headerDP, i);
                tb = obj as TextBlock;
                if (tb != null) { break; }
            }
            TreeViewItem tvFile = (TreeViewItem)sender;
            tvFile.Header = Sylib.TVAddImg(tb.Text, "images/dialogImages/folderOpen.png");
        }

        void newTvNodeItem_Collapsed(object sender, RoutedEventArgs e)
        {
            var xlTreeItem = (TreeViewItem)sender;
            var headerDP = (DockPanel)xlTreeItem.Header;
            TextBlock tb = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(headerDP) - 1; i++)
            {
                var obj = VisualTreeHelper.GetChild(headerDP, i);
                tb = obj as TextBlock;
                if (tb != null) { break; }
            }
            TreeViewItem tvFile = (TreeViewItem)sender;
            tvFile.Header = Sylib.TVAddImg(tb.Text, "images/dialogImages/folderclosed.png");
        }
        /// <summary>
        /// Headers of the fixed roots are rebuilt from a constant label rather than read back,
        /// because the text never changes.
        /// </summary>
        void RootProperty_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem parentNode = (TreeViewItem)sender;
            parentNode.Header = Sylib.TVAddImg("变量", "images/dialogImages/folderOpen.png");

        }
        void RootProperty_Collapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem parentNode = (TreeViewItem)sender;
            parentNode.Header = Sylib.TVAddImg("变量", "images/dialogImages/folderclosed.png");
        }
        private void PropertiesList(List<SimpleEntity> list)
        {
            var parentNode = selTreeViewItemEntity;
            if (parentNode == null)
            {
                return;
            }
            var items = parentNode.DataContext as TreeNode;
            foreach (var item in list)
            {
                var newItem = new TreeNode();
                newItem.AliasNAME = string.IsNullOrEmpty(item.Alias) ? item.Name + "(" + item.Name + ")" : item.Alias + "(" + item.Name + ")";
                newItem.ValueData = items.ValueData + "." + item.Name;
                var newTvItem = new TreeViewItem { Header = item.Alias, DataContext = newItem };
                parentNode.Items.Add(newTvItem);
            }
            parentNode.IsExpanded = true;

        }

        /// <summary>
        /// Binding runs before the error check, so entity or event nodes appear even when the
        /// catalog download fails or is cancelled. Only the function section is then missing.
        /// IsEntityEvent selects between the event list and the entities-plus-variables layout.
        /// </summary>
        void Appclient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            if (IsEntityEvent)
            {
                BindEntityEvent();
            }
            else
            {
                BindPropertyEntity();
            }
            if (e.Cancelled || e.Error != null)
            {
                return;
            }
            var stream = e.Result;
            // The expected layout is root, then catalog elements with "name" and "aliasName"
            // attributes. Each catalog holds function elements with "alisNmae", "name" and
            // "descrition" attributes, and each function holds parameter elements with "alisname"
            // and "type" attributes. Attribute returns null when a name is absent, so every listed
            // attribute must be present for parsing to continue.
            XmlReader reader = XmlReader.Create(stream);
            XDocument catalogDocument = XDocument.Load(reader);


            XElement rootElement = catalogDocument.Root;

            List<TreeRoot> trees = new List<TreeRoot>();
            string[] nodes = "catalog/function/parameter".Split('/');
            var root = rootElement.Elements(nodes[0]);
            foreach (var item in root)
            {
                var rootItem = new TreeRoot();
                rootItem.NAME = item.Attribute("name").Value.ToString();
                rootItem.AliasNAME = item.Attribute("aliasName").Value.ToString();
                var functionItem = item.Elements(nodes[1]);
                foreach (var fun in functionItem)
                {
                    var treeNode = new TreeNode();
                    treeNode.TypeName = "function";
                    treeNode.AliasNAME = fun.Attribute("alisNmae").Value.ToString();
                    // A function's "name" attribute is the literal text inserted. When the
                    // function has parameters, btnAdd_Click expects it to end in ")" so the
                    // arguments can be spliced in.
                    treeNode.ValueData = fun.Attribute("name").Value.ToString();
                    treeNode.description = fun.Attribute("descrition").Value.ToString();
                    var paramItem = fun.Elements(nodes[2]);
                    foreach (var param in paramItem)
                    {
                        var functionParam = new TreeNodeParam();
                        functionParam.AliasName = param.Attribute("alisname").Value.ToString();
                        functionParam.Type = param.Attribute("type").Value.ToString();
                        treeNode.TreeNodeParamlst.Add(functionParam);
                    }
                    rootItem.TreeNodelst.Add(treeNode);
                }
                trees.Add(rootItem);
            }

            // A TreeRoot instance serves as the equality comparer for dropping repeated catalogs.
            var tempTrees = trees.Distinct(new TreeRoot()).Select(m => m);
            // The function section goes under a fixed root after the entity or event nodes. In
            // "Org" mode each catalog gets its own sub-folder; otherwise all functions are listed
            // directly under this root.
            var otherTvItrarator = new TreeViewItem { Header = Sylib.TVAddImg("其他", "images/dialogImages/folderclosed.png"), IsExpanded = true };
            otherTvItrarator.Expanded += new RoutedEventHandler(RootFunction_Expanded);
            otherTvItrarator.Collapsed += new RoutedEventHandler(RootFunction_Collapsed);
            otherTvItrarator.Tag = "Root";
            tvExpression.Items.Add(otherTvItrarator);
            foreach (var item in tempTrees)
            {
                TreeViewItem otherItemTreeNode = null;
                if (FunctionType == "Org")
                {
                    otherItemTreeNode = new TreeViewItem { Header = Sylib.TVAddImg(item.AliasNAME, "images/dialogImages/folderclosed.png") };
                    otherItemTreeNode.Tag = "Root";
                    otherItemTreeNode.Expanded += new RoutedEventHandler(RootFuncationItem_Expanded);
                    otherItemTreeNode.Collapsed += new RoutedEventHandler(RootFuncationItem_Collapsed);
                    otherTvItrarator.Items.Add(otherItemTreeNode);
                }
                // Functions are taken from the first parsed catalog with the same NAME.
                var temp = trees.Where(chi => chi.NAME == item.NAME).FirstOrDefault().TreeNodelst;
                foreach (var other in temp)
                {
                    var newItem = new TreeViewItem { Header = other.AliasNAME, DataContext = other };
                    if (FunctionType == "Org")
                    {
                        otherItemTreeNode.Items.Add(newItem);
                    }
                    else
                    {
                        otherTvItrarator.Items.Add(newItem);
                    }

                }
            }

        }
        /// <summary>
        /// Event mode shows each event in SrctreeNodeEntityEventsLst as a folder, retyped "event",
        /// containing its TreeNodeLst entries as leaves. Nothing is shown when the list is null.
        /// </summary>
        private void BindEntityEvent()
        {
            if (SrctreeNodeEntityEventsLst == null)
            {
                return;
            }
            foreach (var item in SrctreeNodeEntityEventsLst)
            {
                item.TypeName = "event";
                TreeViewItem newTvEventItem = new TreeViewItem { Header = Sylib.TVAddImg(item.AliasNAME, "images/dialogImages/folderclosed.png"), DataContext = item };
                newTvEventItem.Expanded += new RoutedEventHandler(newTvEventNode_Expanded);
                newTvEventItem.Collapsed += new RoutedEventHandler(newTvEventNode_Collapsed);
                tvExpression.Items.Add(newTvEventItem);
                foreach (var currNode in item.TreeNodeLst)
                {
                    var newTvEventNodeItem = new TreeViewItem { Header = currNode.AliasNAME, DataContext = currNode };
                    newTvEventItem.Items.Add(newTvEventNodeItem);
                }
            }
        }

        /// <summary>
        /// The same header icon swap as for other folders: the first TextBlock's text is kept and
        /// the icon changes.
        /// </summary>
        void newTvEventNode_Collapsed(object sender, RoutedEventArgs e)
        {
            var xlTreeItem = (TreeViewItem)sender;
            var headerDP = (DockPanel)xlTreeItem.Header;
            TextBlock tb = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(headerDP) - 1; i++)
            {
                var obj = VisualTreeHelper.GetChild(headerDP, i);
                tb = obj as TextBlock;
                if (tb != null) { break; }
            }
            TreeViewItem tvFile = (TreeViewItem)sender;
            tvFile.Header = Sylib.TVAddImg(tb.Text, "images/dialogImages/folderclosed.png");
        }

        void newTvEventNode_Expanded(object sender, RoutedEventArgs e)
        {
            var xlTreeItem = (TreeViewItem)sender;
            var headerDP = (DockPanel)xlTreeItem.Header;
            TextBlock tb = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(headerDP) - 1; i++)
            {
                var obj = VisualTreeHelper.GetChild(headerDP, i);
                tb = obj as TextBlock;
                if (tb != null) { break; }
            }
            TreeViewItem tvFile = (TreeViewItem)sender;
            tvFile.Header = Sylib.TVAddImg(tb.Text, "images/dialogImages/folderOpen.png");
        }
        void RootFunction_Collapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem parentNode = (TreeViewItem)sender;
            parentNode.Header = Sylib.TVAddImg("其他", "images/dialogImages/folderclosed.png");

        }
        void RootFunction_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem parentNode = (TreeViewItem)sender;
            parentNode.Header = Sylib.TVAddImg("其他", "images/dialogImages/folderOpen.png");

        }
        void RootFuncationItem_Collapsed(object sender, RoutedEventArgs e)
        {
            var xlTreeItem = (TreeViewItem)sender;
            var headerDP = (DockPanel)xlTreeItem.Header;
            TextBlock tb = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(headerDP) - 1; i++)
            {
                var obj = VisualTreeHelper.GetChild(headerDP, i);
                tb = obj as TextBlock;
                if (tb != null) { break; }
            }
            TreeViewItem tvFile = (TreeViewItem)sender;
            tvFile.Header = Sylib.TVAddImg(tb.Text, "images/dialogImages/folderclosed.png");
        }
        void RootFuncationItem_Expanded(object sender, RoutedEventArgs e)
        {
            var xlTreeItem = (TreeViewItem)sender;
            var headerDP = (DockPanel)xlTreeItem.Header;
            TextBlock tb = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(headerDP) - 1; i++)
            {
                var obj = VisualTreeHelper.GetChild(headerDP, i);
                tb = obj as TextBlock;
                if (tb != null) { break; }
            }
            TreeViewItem tvFile = (TreeViewItem)sender;
            tvFile.Header = Sylib.TVAddImg(tb.Text, "images/dialogImages/folderOpen.png");
        }

        /// <summary>
        /// Depth-first search of the visual tree for the first element of type T whose Name equals
        /// name. An empty or null name matches any T. Each child is checked before its own
        /// descendants, and null is returned when nothing matches.
        /// </summary>
        public T GetChildObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;
            T grandChild = null;

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                {
                    T v = (T)child;
                    // The non-short-circuit | evaluates both tests, which makes no difference here
                    // because both are side-effect free.
                    if ((v.Name == name | string.IsNullOrEmpty(name)))
                    {
                        return (T)child;
                    }
                }
                grandChild = GetChildObject<T>(child, name);
                if (grandChild != null)
                {
                    return grandChild;
                }
            }
            return null;
        }
        private void ReturnFocus()
        {
            if (txtExpression != null)
            {
                txtExpression.Focus();
            }
        }
        /// <summary>
        /// Inserts the selected item at the caret, replacing any selection. Items tagged "Root" are
        /// rejected with a warning message. A function's arguments are spliced in before its
        /// closing bracket. Anything else inserts its ValueData, or nothing when that is null.
        /// Focus then returns to the editor.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Relies on an item being selected. The add button is enabled only while one is, and
            // the double-click path checks for null first.
            var selItem = (TreeViewItem)tvExpression.SelectedItem;
            var treeNode = selItem.DataContext as TreeNode;
            if (treeNode == null)
            {
                treeNode = selItem.DataContext as TreeNode;
            }
                if (selItem.Tag != null && selItem.Tag.ToString() == "Root")
                {
                    var msg = new MessageBoxWindow("提示信息", "不能添加目录节点，请重新选择！", MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                    msg.Show();
           VALRELIO.Workflow.Chart.ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, msg);
                    return;
                }
                // Argument example: ValueData "Left()" with a string parameter valued "abc" and a
                // numeric one left empty. Trimming gives "Left(", appending gives "Left('abc',0,",
                // and the final trim and bracket give "Left('abc',0)". Empty arguments become ''
                // for strings and 0 for other types.
                if (treeNode != null && treeNode.TypeName == "function")
                {
                    var currFind = treeNode.ValueData;
                    // Only functions with parameters lose their closing bracket. Parameterless
                    // ones are inserted exactly as named.
                    if (treeNode.TreeNodeParamlst.Count > 0)
                    {
                        currFind = currFind.TrimEnd(')').Trim();
                    }
                    // Parameter values come from the objects in TreeNodeParamlst, the same list
                    // tvExpression_SelectedItemChanged binds to gdFunctionParam.
                    foreach (var item in treeNode.TreeNodeParamlst)
                    {
                        if (string.IsNullOrEmpty(item.ValueData))
                        {
                            if (item.Type.ToLower() == "string")
                            {
                                currFind += "'',";
                            }
                            else
                            {
                                currFind += "0,";
                            }
                        }
                        else
                        {
                            if (item.Type.ToLower() == "string")
                            {
                                currFind += "'" + item.ValueData + "',";
                            }
                            else
                            {
                                currFind += item.ValueData + ",";
                            }
                        }
                       
                    }
                    currFind = currFind.TrimEnd(',');
                    if (treeNode.TreeNodeParamlst.Count > 0)
                    {
                        currFind += ")";
                    }
                    txtExpression.Selection.Text = currFind;
                }
                else
                {
                    txtExpression.Selection.Text = treeNode == null ? "" : treeNode.ValueData == null ? "" : treeNode.ValueData;
                }
            ReturnFocus();
        }
        /// <summary>
        /// Selecting all makes Selection.Text return the whole expression, which becomes the value
        /// handed to the save dialog. A missing ExpressionKeyValue is first created as a Condition
        /// with "true". The dialog also receives FunctionType as its template type.
        /// </summary>
        private void btnSaveTemplate_Click(object sender, RoutedEventArgs e)
        {
            DlgTemplateSave dlgTemplateSave = new DlgTemplateSave();
            txtExpression.SelectAll();
            if (ExpressionKeyValue == null)
            {
                ExpressionKeyValue = new Condition("true");
            }
            ExpressionKeyValue.Value = txtExpression.Selection.Text;
            dlgTemplateSave.ExpressionKeyValue = ExpressionKeyValue;
            dlgTemplateSave.templateType = FunctionType;
            dlgTemplateSave.Show();
        }

        /// <summary>
        /// Enables add only while something is selected, and shows the selected function's
        /// parameters in the grid. The source is reset to null before rebinding so the grid
        /// refreshes even when the same list is assigned. Root folders clear the grid and return
        /// before the description is updated.
        /// </summary>
        private void tvExpression_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            btnAdd.IsEnabled = tvExpression.SelectedItem == null ? false : true;
            var selItem = (TreeViewItem)tvExpression.SelectedItem;
            var treeNode = selItem.DataContext as TreeNode;
            if (selItem.Tag != null && selItem.Tag.ToString() == "Root")
            {
                gdFunctionParam.ItemsSource = null;
                return;
            }
            if (treeNode != null && treeNode.TypeName == "function")
            {
                gdFunctionParam.ItemsSource = null;
                gdFunctionParam.ItemsSource = treeNode.TreeNodeParamlst;
            }
            else
            {
                gdFunctionParam.ItemsSource = null;
            }
            txtExpressinDescrip.Text = "";
            txtExpressinDescrip.Text = treeNode == null ? "" : treeNode.description;
        }

        /// <summary>
        /// Saving a template is allowed only while the editor's Xaml is non-empty.
        /// </summary>
        private void txtExpression_ContentChanged(object sender, ContentChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtExpression.Xaml))
            {
                btnSaveTemplate.IsEnabled = false;
                return;
            }
            btnSaveTemplate.IsEnabled = true;
        }

        /// <summary>
        /// Each operator button inserts its own Content text at the caret, so the button's label is
        /// exactly what gets typed. The same holds for the handlers below.
        /// </summary>
        private void btnAddOperation_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            txtExpression.Selection.Text = btn.Content.ToString();
            this.ReturnFocus();
        }

        private void btnSubtraction_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            txtExpression.Selection.Text = btn.Content.ToString();
            this.ReturnFocus();
        }

        private void btnMultiplication_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            txtExpression.Selection.Text = btn.Content.ToString();
            this.ReturnFocus();
        }

        private void btnDivision_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            txtExpression.Selection.Text = btn.Content.ToString();
            this.ReturnFocus();
        }
        private void btnAnd_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            txtExpression.Selection.Text = btn.Content.ToString();
            this.ReturnFocus();
        }
        private void btnOR_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            txtExpression.Selection.Text = btn.Content.ToString();
            this.ReturnFocus();
        }
        /// <summary>
        /// The name dialog receives both the expression and the condition objects, whichever of
        /// them were set by the caller.
        /// </summary>
        private void btnExpressName_Click(object sender, RoutedEventArgs e)
        {
            DlgExpressionName dlgExName = new DlgExpressionName();
            dlgExName.ExpressionKeyValue = ExpressionKeyValue;
            dlgExName.SrcCondition = SrcCondition;
            dlgExName.Show();
        }
    }
}
