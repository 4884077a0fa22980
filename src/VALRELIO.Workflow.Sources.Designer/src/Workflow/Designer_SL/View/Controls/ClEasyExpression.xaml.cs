/*
 * Edits a condition as five grid rows, each combining an optional opening bracket, a source picked
 * from a per-row tree, an operator, a typed value, a closing bracket and an and/or connector, and
 * turns the rows into an expression string plus a readable label. On load it gathers the entities
 * visible from CurrentWinInfo.CloneNode and its containers, fetches the first entity's properties
 * asynchronously, and only then fills the grid from SrcCondition, so that entity can be shown
 * pre-expanded in every row's tree. Each row's tree is built in LoadingRow from fixed constants,
 * optional entity events, the entities and process variables. Deeper entity properties are fetched
 * on expansion through AppStaticWebRequest callbacks that write into the item held in parentNode.
 * Combo and tree handlers write into the row's ConditionItem, GetResult concatenates the rows, and
 * Save copies the result and the used rows back into SrcCondition.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Linq;
using System.Collections.Generic;
using VALRELIO.Workflow.Designer;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process;
using System.Collections.ObjectModel;
using VALRELIO.Workflow.Process.Activities;
using System.Xml.Linq;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Chart;
using Divelements.SandRibbon;
using System.Windows.Browser;
using Newtonsoft.Json.Linq;
using System.Collections;
using Newtonsoft.Json;
using VALRELIO.Workflow.Biz.Processes.JsonModel;


namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// Summary: 简易表达式界面帮助窗体
    /// </summary>
    public partial class ClEasyExpression : UserControl
    {
        #region 声明变量
        /// <summary>
        /// 常量数据
        /// </summary>
        private XElement root;
        /// <summary>
        /// Tree item that the next property response is added to. Both fetch paths set it before
        /// the request and set it again inside the callback, because another expansion may have
        /// overwritten it while the earlier request was pending.
        /// </summary>
        private TreeViewItem parentNode;
        /// <summary>
        /// The five editable rows bound to dgEasyExpression. SetDataSource replaces the whole
        /// collection, so the grid is re-bound after every rebuild; GetResult and Save read the
        /// rows from here.
        /// </summary>
        private ObservableCollection<ConditionItem> Templst;
        private string templateType;
        /// <summary>
        ///     基础模板类型
        /// </summary>
        public string TemplateType
        {
            get { return templateType; }
            set { templateType = value; }
        }


        /// <summary>
        /// 实体事件
        /// </summary>
        public List<TreeNode> SrctreeNodeEntityEventsLst;


        /// <summary>
        /// 实体事件
        /// </summary>
        public Boolean IsEntityEvent{get;set;}

        /// <summary>
        ///     条件对象
        /// </summary>
        public Condition SrcCondition { get; set; }


        /// <summary>
        ///     执行回调动作
        /// </summary>
        public delegate void DoThingCallBack(string x);


        /// <summary>
        ///     执行回调事件
        /// </summary>
        public event DoThingCallBack DoThing;

        /// <summary>
        /// web请求
        /// </summary>
        private AppStaticWebRequest webRequest;

        /// <summary>
        /// 当前表的统计信息
        /// </summary>
        private List<TreeNode> firstEntityProperylst = new List<TreeNode>();
        #endregion


        /// <summary>
        /// 构造
        /// </summary>
        public ClEasyExpression()
        {
            InitializeComponent();
            Loaded += ControlEasyExpression_Loaded;
        }

        /// <summary>
        /// 界面加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ControlEasyExpression_Loaded(object sender, RoutedEventArgs e)
        {
          // GetEntitys lists the innermost scope first, so this is the entity whose properties are
          // preloaded and shown expanded in every row's tree.
          Entity entity=this.GetEntitys().FirstOrDefault();
          if (entity != null)
          {
              // The grid is filled only in the callback, after the first entity's properties have
              // arrived, so the rows created by InitData can show them at once.
              webRequest = new AppStaticWebRequest();
              webRequest.GetPropertyByEntityFullName(SetFirstEntityPropertyTvitem,entity.Ref);
          }
          else
          {
              // With no entity there is nothing to preload, and the grid is filled straight away.
              InitData();
          }
          
        }

        /// <summary>
        /// Callback for the first entity's property list. It turns each SimpleEntity into a
        /// property TreeNode whose ValueData is the last segment of the entity's Ref plus the
        /// property name, then fills the grid. Example: Ref "A.B.Order" with property "Total" gives
        /// ValueData "Order.Total" and the label "Alias(Total)", or "Total(Total)" when there is no
        /// alias.
        /// </summary>
        private void SetFirstEntityPropertyTvitem(List<SimpleEntity> list)
        {
            if (list == null)
            {
                // A null list still fills the grid, only without preloaded properties.
                InitData();
                return;
            }
            Entity entity = this.GetEntitys().FirstOrDefault();
            string[] sbj = entity.Ref.Split('.');
            string t = "";
            t = sbj[sbj.Length - 1];
            // The list is rebuilt rather than appended to, so a repeated callback does not
            // duplicate entries.
            firstEntityProperylst.Clear();
            foreach (SimpleEntity l in list)
            {
             
                TreeNode c = new TreeNode();
                c.TypeName = "property";
                // Keeping the SimpleEntity lets AddEntityPropertyChild decide later whether this
                // property can be expanded into a related entity.
                c.SrcSource = l;
                c.AliasNAME = (String.IsNullOrEmpty(l.Alias)) ? l.Name+ "(" + l.Name + ")" : l.Alias + "(" + l.Name + ")";
                c.ValueData = entity == null ? "" : t + "." + l.Name;
                c.description=l.Description;
                firstEntityProperylst.Add(c);
              
            }
            InitData();
        }



        /// <summary>
        ///     初始化左侧TreeView数据
        /// </summary>
        private void InitTvFiledData(TreeView tvExpression)
        {
         
            //系统常量
            BindConstant(tvExpression);
            // 绑定当前事件集(必须在属性实体类之前绑定)
            if(IsEntityEvent)
            {
            // BindEntityEvent also returns early when SrctreeNodeEntityEventsLst is null, so no
            // event folders appear in that case.
            BindEntityEvent(tvExpression) ;
            }
            // 绑定属性（变量）
            BindPropertyEntity(tvExpression);
           
        }

        /// <summary>
        ///     系统常量
        /// </summary>
        /// <param name="tvExpression"></param> 
        private void BindConstant(TreeView tvExpression)
        {
            // Two fixed leaves: choosing one puts "result" or "remark" into the row's Source,
            // while the tree and the display label show the Chinese name. They carry no Root tag,
            // so they can be selected.
            TreeNode treeNode = new TreeNode();
            treeNode.TypeName = "const";
            treeNode.AliasNAME = "处理结果";
            treeNode.ValueData = "result";
            treeNode.description = "处理结果";
            var newTv = new TreeViewItem();
            newTv.Header = treeNode.AliasNAME;
            newTv.DataContext = treeNode;
            tvExpression.Items.Add(newTv);

            TreeNode treeNode1 = new TreeNode();
            treeNode1.TypeName = "const";
            treeNode1.AliasNAME = "处理意见";
            treeNode1.ValueData = "remark";
            treeNode1.description = "处理意见";
            var newTv1 = new TreeViewItem();
            newTv1.Header = treeNode1.AliasNAME;
            newTv1.DataContext = treeNode1;
            tvExpression.Items.Add(newTv1);

        }

        /// <summary>
        ///     方法
        /// </summary>
        /// <param name="tvExpression"></param> 
        private void BindFunction(TreeView tvExpression)
        {
            #region 方法
            if (root == null || tvExpression == null)
                return;

            List<TreeRoot> Treelst = new List<TreeRoot>();
            string[] arulr = "catalog/function/parameter".Split('/');
            IEnumerable<XElement> Rootlst = root.Elements(arulr[0]);//catalog
            foreach (XElement xRoot in Rootlst)
            {
                TreeRoot t = new TreeRoot();
                t.NAME = xRoot.Attribute("name").Value.ToString();
                t.AliasNAME = xRoot.Attribute("aliasName").Value.ToString(); ;
                IEnumerable<XElement> fnlst = xRoot.Elements(arulr[1]);//function                                
                foreach (XElement fn in fnlst)
                {
                    TreeNode c = new TreeNode();
                    c.TypeName = "function";
                    c.AliasNAME = fn.Attribute("alisNmae").Value.ToString();
                    c.ValueData = fn.Attribute("name").Value.ToString();
                    c.description = fn.Attribute("descrition").Value.ToString();

                    IEnumerable<XElement> fnparalst = fn.Elements(arulr[2]);
                    //成员属性赋值
                    foreach (XElement fnp in fnparalst)
                    {
                        TreeNodeParam p = new TreeNodeParam();
                        p.AliasName = fnp.Attribute("alisname").Value.ToString();
                        p.Type = fnp.Attribute("type").Value.ToString();
                        c.TreeNodeParamlst.Add(p);
                    }
                    t.TreeNodelst.Add(c);

                }
                Treelst.Add(t);

            }

            var tdo=Treelst.Distinct(new TreeRoot()).Select(m=>m);
                TreeViewItem newTv = new TreeViewItem();
                newTv.Header = Sylib.TVAddImg("其他", "images/dialogImages/folderclosed.png");
                newTv.Expanded += RootFunction_Expanded;
                newTv.Collapsed += RootFunction_Collapsed;
                newTv.Tag = "Root";
                tvExpression.Items.Add(newTv);
                foreach (var item in tdo)
                {
                    TreeViewItem newTv1 = null;
                    if (TemplateType == "Org")
                    {
                        newTv1 = new TreeViewItem();
                        newTv1.Header = Sylib.TVAddImg(item.AliasNAME, "images/dialogImages/folderclosed.png");
                        newTv1.Tag = "Root";
                        newTv1.Expanded += RootFuncationItem_Expanded;
                        newTv1.Collapsed += RootFuncationItem_Collapsed;

                        newTv.Items.Add(newTv1);
                    }

                    var nodes = Treelst.Where(chi => chi.NAME == item.NAME).FirstOrDefault();
                    var treeNode = nodes.TreeNodelst;

                    foreach (TreeNode node in treeNode)
                    {
                        TreeViewItem newTv2 = new TreeViewItem();
                        newTv2.Header = node.AliasNAME;
                        //上下文实例
                        newTv2.DataContext = node;
                        if (TemplateType == "Org")
                        {
                            newTv1.Items.Add(newTv2);
                        }
                        else
                        {
                            newTv.Items.Add(newTv2);
                        }
                    }

                }
                var firstNode = tvExpression.Items[0] as TreeViewItem;
                if (firstNode != null) firstNode.IsExpanded = true;
            
            #endregion
        }

        /// <summary>
        ///     当前事件绑定
        /// </summary>
        /// <param name="tvExpression"></param> 
        private void BindEntityEvent(TreeView tvExpression)
        {
            if (SrctreeNodeEntityEventsLst == null)
                return;
            // Each event TreeNode becomes a folder, opened from the start, whose TreeNodeLst
            // entries become leaves. The folders carry no Root tag, so selecting a folder also
            // fills the row with that group's ValueData.
            foreach (TreeNode treeNode in SrctreeNodeEntityEventsLst)
            {
                //实体事件归类
                var newTv = new TreeViewItem();
                // The header is built with Sylib.TVAddImg rather than given as plain text; the
                // expand and collapse handlers rely on this, since they cast Header to DockPanel.
                newTv.Header = Sylib.TVAddImg(treeNode.AliasNAME, "images/dialogImages/folderclosed.png");
                newTv.Expanded += newTvEventNode_Expanded;
                newTv.Collapsed += newTvEventNode_Collapsed;
                newTv.DataContext = treeNode;
                newTv.IsExpanded = true;
                tvExpression.Items.Add(newTv);
                foreach (TreeNode item in treeNode.TreeNodeLst)
                {
                    var newTv1 = new TreeViewItem();
                    newTv1.Header = item.AliasNAME;
                    newTv1.DataContext = item;
                    newTv.Items.Add(newTv1);
                }
            }
        }


        /// <summary>
        ///  实体事件
        /// </summary>
        void newTvEventNode_Expanded(object sender, RoutedEventArgs e)
        {
            // Reads the label back from the first TextBlock inside the DockPanel header and
            // rebuilds the header with the open-folder image; the label text is the only thing
            // carried over.
            TreeViewItem tvi = (TreeViewItem)sender;
            DockPanel dpHead = (DockPanel)tvi.Header;
            TextBlock textBlock = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(dpHead) - 1; i++)
            {
                var uiChild = VisualTreeHelper.GetChild(dpHead, i);
                textBlock = uiChild as TextBlock;
                if (textBlock != null)
                    break;
            }

            TreeViewItem tv = (TreeViewItem)sender;
            tv.Header = Sylib.TVAddImg(textBlock.Text, "images/dialogImages/folderOpen.png");
        }

        /// <summary>
        ///  实体事件
        /// </summary>
        void newTvEventNode_Collapsed(object sender, RoutedEventArgs e)
        {
            // Same label lookup as the expand handler, rebuilding the header with the
            // closed-folder image.
            TreeViewItem tvi = (TreeViewItem)sender;
            DockPanel dpHead = (DockPanel)tvi.Header;
            TextBlock textBlock = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(dpHead) - 1; i++)
            {
                var uiChild = VisualTreeHelper.GetChild(dpHead, i);
                textBlock = uiChild as TextBlock;
                if (textBlock != null)
                    break;
            }

            TreeViewItem tv = (TreeViewItem)sender;
            tv.Header = Sylib.TVAddImg(textBlock.Text, "images/dialogImages/folderclosed.png");
        }

        /// <summary>
        /// 当要折叠的时候（收缩的时候） 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RootFunction_Collapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = (TreeViewItem)sender;
            tvi.Header = Sylib.TVAddImg("其他", "images/dialogImages/folderclosed.png");
        }

        /// <summary>
        /// 当要打开的时候（root文件夹图片换成打开的） 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RootFunction_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = (TreeViewItem)sender;
            tvi.Header = Sylib.TVAddImg("其他", "images/dialogImages/folderOpen.png");
        }

        /// <summary>
        /// 方法RootFuncationItem_Collapsed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RootFuncationItem_Collapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = (TreeViewItem)sender;
            DockPanel dpHead = (DockPanel)tvi.Header;
            TextBlock textBlock = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(dpHead) - 1; i++)
            {
                var uiChild = VisualTreeHelper.GetChild(dpHead, i);
                textBlock = uiChild as TextBlock;
                if (textBlock != null)
                    break;
            }

            TreeViewItem tv = (TreeViewItem)sender;
            tv.Header = Sylib.TVAddImg(textBlock.Text, "images/dialogImages/folderclosed.png");
        }

        /// <summary>
        /// 方法RootFuncationItem_Expanded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RootFuncationItem_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = (TreeViewItem)sender;
            DockPanel dpHead = (DockPanel)tvi.Header;
            TextBlock textBlock = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(dpHead) - 1; i++)
            {
                var uiChild = VisualTreeHelper.GetChild(dpHead, i);
                textBlock = uiChild as TextBlock;
                if (textBlock != null)
                    break;
            }

            TreeViewItem tv = (TreeViewItem)sender;
            tv.Header = Sylib.TVAddImg(textBlock.Text, "images/dialogImages/folderOpen.png");

        }


        /// <summary>
        ///     当前属性（变量）
        /// </summary>
        /// <param name="tvExpression"></param> 
        private void BindPropertyEntity(TreeView tvExpression)
        {


            //实体和属性
            BindEntity(tvExpression);

            // 绑定变量
            #region 属性

            if (EntityAndPropertytransfers.CurrentNodeAndProcessProperty != null && EntityAndPropertytransfers.CurrentNodeAndProcessProperty.Count > 0)
            {
                // The variables folder appears only when CurrentNodeAndProcessProperty has
                // entries. It is tagged Root, so tvExpression_SelectedItemChanged refuses it and
                // only its children can be chosen.
                var newTv = new TreeViewItem();
                newTv.Header = Sylib.TVAddImg("变量", "images/dialogImages/folderclosed.png");
                newTv.Tag = "Root";
                newTv.Collapsed += RootProperty_Collapsed;
                newTv.Expanded += RootProperty_Expanded;
                tvExpression.Items.Add(newTv);
                foreach (var item in EntityAndPropertytransfers.CurrentNodeAndProcessProperty)
                {

                    TreeNode c = new TreeNode();
                    c.TypeName = "property";
                    // The label is "Name(ID)", or "ID(ID)" when the variable has no name, while
                    // ValueData is the bare ID that goes into the expression. Example: Name
                    // "Amount" and ID "amt" give the label "Amount(amt)" and Source "amt".
                    c.AliasNAME = (String.IsNullOrEmpty(item.Name)) ? item.ID + "(" + item.ID + ")" : (item.Name + "(" + item.ID + ")");          
                    c.ValueData = item.ID;
                    c.description = item.Description;
                    TreeViewItem newTv1 = new TreeViewItem();
                    // Same text as c.AliasNAME, built a second time for the header.
                    newTv1.Header = (String.IsNullOrEmpty(item.Name)) ? item.ID + "(" + item.ID + ")" : (item.Name + "(" + item.ID + ")");
                    //上下文实例
                    newTv1.DataContext = c;
                    newTv.Items.Add(newTv1);
                }
            }
        }
            #endregion

        /// <summary>
        ///     当前属性（变量）展开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RootProperty_Expanded(object sender, RoutedEventArgs e)
        {
            // The root folders have a fixed label, so the header is rebuilt from the literal text
            // instead of being read back from the DockPanel.
            TreeViewItem tvi = (TreeViewItem)sender;
            tvi.Header = Sylib.TVAddImg("变量", "images/dialogImages/folderOpen.png");
        }
        /// <summary>
        ///当属性（变量）折叠
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RootProperty_Collapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = (TreeViewItem)sender;
            tvi.Header = Sylib.TVAddImg("变量", "images/dialogImages/folderclosed.png");
        }


        /// <summary>
        ///     实体
        /// </summary>
        /// <param name="tvExpression"></param>
        private void BindEntity(TreeView tvExpression)
        {
            // Entity folders follow the order from GetEntitys. Index 0 is filled with the
            // preloaded properties; every later entity gets a placeholder child and is fetched on
            // its first expansion.
            var entitylst=this.GetEntitys();
            if (entitylst.Count > 0)
            {
                Entity mainEntity = entitylst[0];
                #region  实体
                if (mainEntity != null && !string.IsNullOrEmpty(mainEntity.Ref))
                {

                    TreeNode c = new TreeNode();
                    c.TypeName = "entity";
                    //赋值
                    c.AliasNAME = mainEntity.Alias;
                    // ValueData keeps only the last dotted segment of Ref, e.g. "A.B.Order" gives
                    // "Order", which prefixes every property path under this entity; FullValueData
                    // keeps the whole Ref for the web request.
                    string[] entitysbj = mainEntity.Ref.Split('.');
                    string MainEntityCode = "";
                    MainEntityCode = entitysbj[entitysbj.Length - 1];
                    c.ValueData = MainEntityCode;
                    //包含包括的全路径
                    c.FullValueData = mainEntity.Ref;
                    // Loaded is set before the item is expanded, so newTvEntityItem_Expanded,
                    // through GetTvEntityInfo, returns early instead of clearing the preloaded
                    // children and fetching them again.
                    c.Loaded = true;
                    var newTvEntityItem = new TreeViewItem();
                    newTvEntityItem.Expanded += newTvEntityItem_Expanded;
                    newTvEntityItem.Collapsed += newTvEntityItem_Collapsed;
                    newTvEntityItem.DataContext = c;
                    newTvEntityItem.Header = Sylib.TVAddImg((String.IsNullOrEmpty(mainEntity.Alias)) ? c.ValueData + "(" + c.ValueData + ")" : mainEntity.Alias + "(" + c.ValueData + ")", "images/dialogImages/folderclosed.png");
                    newTvEntityItem.IsExpanded = true;
                    //加载第一级实体的字段
                    AddFirstEnityPropery(newTvEntityItem);
                
                    tvExpression.Items.Add(newTvEntityItem);

                }
                #endregion
            }
            // Starts at 1 because index 0 was handled above with preloaded children.
            for (int i = 1; i < entitylst.Count; i++)
            {
                #region  实体
                Entity entity = entitylst[i];
                if (entity != null && !string.IsNullOrEmpty(entity.Ref))
                {

                    TreeNode c = new TreeNode();
                    c.TypeName = "entity";
                    //赋值
                    c.AliasNAME = entity.Alias;
                    string[] entitysbj = entity.Ref.Split('.');
                    string MainEntityCode = "";
                    MainEntityCode = entitysbj[entitysbj.Length - 1];
                    c.ValueData = MainEntityCode;
                    //包含包括的全路径
                    c.FullValueData = entity.Ref;
                    var newTvEntityItem = new TreeViewItem();
                    // Empty placeholder child so the item shows an expander; GetTvEntityInfo
                    // clears it when the real properties are requested.
                    newTvEntityItem.Items.Add(new TreeViewItem());
                    newTvEntityItem.Header = Sylib.TVAddImg((String.IsNullOrEmpty(entity.Alias)) ? c.ValueData + "(" + c.ValueData + ")" : entity.Alias + "(" + c.ValueData + ")", "images/dialogImages/folderclosed.png");
                    newTvEntityItem.Expanded += newTvEntityItem_Expanded;
                    newTvEntityItem.Collapsed += newTvEntityItem_Collapsed;
                    newTvEntityItem.DataContext = c;
                    tvExpression.Items.Add(newTvEntityItem);

                }
                #endregion 
            }

        }
        /// <summary>
        /// 简易表达式字添加一级实体字段
        /// </summary>
        /// <param name="newTvEntityItem"></param>
        private void AddFirstEnityPropery(TreeViewItem newTvEntityItem)
        {
            // The TreeNode objects in firstEntityProperylst serve as DataContext in the tree of
            // every row, so their Loaded flag is shared by all five rows.
            foreach (var t in firstEntityProperylst)
            {
                TreeViewItem newTvItem = new TreeViewItem();
                newTvItem.Header = t.AliasNAME;
                newTvItem.DataContext = t;
                AddEntityPropertyChild(newTvItem);
                newTvEntityItem.Items.Add(newTvItem);
            }
        }
        /// <summary>
        /// 简易表达式添加一级实体字段子级
        /// </summary>
        /// <param name="newTvItem"></param>
        private void AddEntityPropertyChild(TreeViewItem newTvItem)
        {
            // Makes a property expandable when its SimpleEntity has OppositeType "0", "1" or "2":
            // it gets a folder header, a placeholder child and expand handlers that fetch the
            // properties of OppositeEntity. Any other property stays a plain leaf with its string
            // header.
            var treeNode = newTvItem.DataContext as TreeNode;
            if (treeNode == null)
                return;
            if (treeNode.SrcSource != null)
            {
                var  simplelst=treeNode.SrcSource as SimpleEntity;
                if (simplelst != null && (simplelst.OppositeType == "0" || simplelst.OppositeType == "1" || simplelst.OppositeType == "2"))
                {
                    newTvItem.Header = Sylib.TVAddImg(treeNode.AliasNAME, "images/dialogImages/folderclosed.png");
                    newTvItem.Items.Add(new TreeViewItem());
                    newTvItem.Expanded += newTvItem_Expanded;
                    newTvItem.Collapsed += newTvItem_Collapsed;
                }
            }
        }
        /// <summary>
        /// 收缩实体属性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newTvItem_Collapsed(object sender, RoutedEventArgs e)
        {
            // Swaps back to the closed-folder image; children loaded earlier stay in place.
            TreeViewItem tvi = (TreeViewItem)sender;
            DockPanel dpHead = (DockPanel)tvi.Header;
            TextBlock textBlock = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(dpHead) - 1; i++)
            {
                var uiChild = VisualTreeHelper.GetChild(dpHead, i);
                textBlock = uiChild as TextBlock;
                if (textBlock != null)
                    break;
            }

            TreeViewItem tv = (TreeViewItem)sender;
            tv.Header = Sylib.TVAddImg(textBlock.Text, "images/dialogImages/folderclosed.png");
        }


        /// <summary>
        /// 展开实体属性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newTvItem_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = (TreeViewItem)sender;
            DockPanel dpHead = (DockPanel)tvi.Header;
            TextBlock textBlock = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(dpHead) - 1; i++)
            {
                var uiChild = VisualTreeHelper.GetChild(dpHead, i);
                textBlock = uiChild as TextBlock;
                if (textBlock != null)
                    break;
            }

            TreeViewItem tv = (TreeViewItem)sender;
            tv.Header = Sylib.TVAddImg(textBlock.Text, "images/dialogImages/folderOpen.png");
            // Children are loaded before Loaded is set, since GetTvEntityPropertyChild returns
            // early once Loaded is true; later expansions only swap the icon.
            GetTvEntityPropertyChild(tvi);

            TreeNode data = tvi.DataContext as TreeNode;
            if (data != null) data.Loaded = true;
        }

        /// <summary>
        /// Replaces the placeholder with the properties of the related entity named by
        /// SimpleEntity.OppositeEntity; the list arrives later through EntityPropertiesChildList.
        /// </summary>
        private void GetTvEntityPropertyChild(TreeViewItem parentNode)
        {
            this.parentNode = parentNode;
            if (parentNode == null)
                return;
            TreeNode d = parentNode.DataContext as TreeNode;
            // Already loaded: the existing children are left alone.
            if (d.Loaded == true)
                return;
            // The placeholder is removed even when OppositeEntity is empty, in which case the item
            // ends up with no children.
            parentNode.Items.Clear();
            TreeNode node = parentNode.DataContext as TreeNode;
            if (node != null && node.SrcSource != null)
            {
                SimpleEntity t = node.SrcSource as SimpleEntity;
                if (t != null && !string.IsNullOrEmpty(t.OppositeEntity))
                {
                    AppStaticWebRequest webRequest = new AppStaticWebRequest();
                    // The lambda captures this call's parentNode and restores the field before
                    // handling the list, so the response lands under the item that asked for it
                    // even if another item was expanded meanwhile.
                    webRequest.GetPropertyByEntityFullName(list => { this.parentNode = parentNode; EntityPropertiesChildList(list); }, t.OppositeEntity);
                }
            }

        }
        /// <summary>
        /// Adds leaf items under parentNode, extending the parent's path by one name:
        /// "Order.Customer" plus "Name" gives "Order.Customer.Name". These nodes get no SrcSource
        /// and no placeholder, so the tree ends at this level.
        /// </summary>
        private void EntityPropertiesChildList(List<SimpleEntity> list)
        {
            // A null list leaves the item empty, because its placeholder was already cleared.
            if (list == null)
                return;        
            var treeNode = (TreeNode)parentNode.DataContext;         
            foreach (SimpleEntity l in list)
            {

                TreeNode c = new TreeNode();
                c.TypeName = "property";
                c.AliasNAME = (String.IsNullOrEmpty(l.Alias)) ? l.Name + "(" + l.Name + ")" : l.Alias + "(" + l.Name + ")";
                c.ValueData = treeNode == null ? "" : treeNode.ValueData + "." + l.Name;
                c.description = l.Description;
                TreeViewItem newTv = new TreeViewItem();
                newTv.Header = (String.IsNullOrEmpty(l.Alias)) ? l.Name + "(" + l.Name + ")" : l.Alias + "(" + l.Name + ")";
                newTv.DataContext = c;
                parentNode.Items.Add(newTv);
            }
        }

        /// <summary>
        ///  获取当前区域图和所有子级的实体和Property 集合
        /// </summary>
        /// <param name="node">当前范围</param>
        /// <returns></returns>
        private List<Entity> GetEntitys(Node node = null)
        {
            // Without an argument the search starts at the node being edited. Entities are taken
            // only from ProcessNodeContainer or SubProcess nodes; unless the node is a Process,
            // the container's list is appended, skipping any Ref already seen. Nearer scopes
            // therefore come first and keep their entry on a duplicate Ref, and the recursion
            // stops at the Process.
            if (node == null)
            {
                node = CurrentWinInfo.CloneNode;
            }
            // Refs collected so far, used to drop duplicates both within one node and across
            // scopes.
            List<string> colename = new List<string>();
            List<Entity> collist = new List<Entity>();
            if (node is ProcessNodeContainer || node is SubProcess)
            {
                Entity[] entitys = new Entity[node.Entities.Count];
                node.Entities.CopyTo(entitys);
                for (int i = 0; i < entitys.Length; i++)
                {
                    if (!colename.Contains(entitys[i].Ref))
                    {
                        colename.Add(entitys[i].Ref);
                        collist.Add(entitys[i]);
                    }
                }
            }
            if (!(node is Process))
            {
                List<Entity> entitylsy = GetEntitys(node.Container);
                for (int i = 0; i < entitylsy.Count; i++)
                {
                    if (!colename.Contains(entitylsy[i].Ref))
                    {
                        colename.Add(entitylsy[i].Ref);
                        collist.Add(entitylsy[i]);
                    }
                }
            }
            return collist;
        }

        /// <summary>
        /// 展开实体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newTvEntityItem_Expanded(object sender, RoutedEventArgs e)
        {

            // Same icon swap as the other folder handlers, followed by a one-time property fetch.
            TreeViewItem tvi = (TreeViewItem)sender;
            var parentTv = tvi.Parent;
            DockPanel dpHead = (DockPanel)tvi.Header;
            TextBlock textBlock = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(dpHead) - 1; i++)
            {
                var uiChild = VisualTreeHelper.GetChild(dpHead, i);
                textBlock = uiChild as TextBlock;
                if (textBlock != null)
                    break;
            }

            TreeViewItem tv = (TreeViewItem)sender;
            tv.Header = Sylib.TVAddImg(textBlock.Text, "images/dialogImages/folderOpen.png");
            // GetTvEntityInfo runs before Loaded is set because it returns early once Loaded is
            // true; for the first entity Loaded was already set in BindEntity, so nothing is
            // fetched.
            GetTvEntityInfo(tvi);

            TreeNode data = tvi.DataContext as TreeNode;
            if (data != null) data.Loaded = true;
        }

        /// <summary>
        /// 加载实体
        /// </summary>
        /// <param name="parentNode"></param>
        private void GetTvEntityInfo(TreeViewItem parentNode)
        {

            // The shared target is set here, and the callback sets it again from the captured
            // argument before EntityPropertiesList uses it.
            this.parentNode = parentNode;
            if (parentNode == null)
                return;
            TreeNode d = parentNode.DataContext as TreeNode;
            if (d.Loaded == true)
                return;
            // Removes the placeholder child added in BindEntity.
            parentNode.Items.Clear();
            TreeNode node = parentNode.DataContext as TreeNode;
            webRequest = new AppStaticWebRequest();
            // The request uses the full Ref kept in FullValueData, not the short ValueData.
            webRequest.GetPropertyByEntityFullName(list => { this.parentNode = parentNode; EntityPropertiesList(list); }, node.FullValueData);
        }

      

        /// <summary>
        /// 实体属性
        /// </summary>
        /// <param name="list"></param>
        private void EntityPropertiesList(List<SimpleEntity> list)
        {
            // On a null list the entity stays empty, its placeholder already removed.
            if (list == null)
                return;
            // Unlike EntityPropertiesChildList, each property here keeps its SimpleEntity and goes
            // through AddEntityPropertyChild, so related entities can be opened one level further.
            var treeNode = (TreeNode)parentNode.DataContext;
            foreach (SimpleEntity l in list)
            {

                TreeNode c = new TreeNode();
                c.SrcSource = l;
                c.TypeName = "property";
                c.AliasNAME = (String.IsNullOrEmpty(l.Alias)) ? l.Name + "(" + l.Name + ")" : l.Alias + "(" + l.Name + ")";
                c.ValueData = treeNode == null ? "" : treeNode.ValueData + "." + l.Name;
                c.description = l.Description;
                TreeViewItem newTvItem = new TreeViewItem();
                newTvItem.Header = (String.IsNullOrEmpty(l.Alias)) ? l.Name + "(" + l.Name + ")" : l.Alias + "(" + l.Name + ")";
                newTvItem.DataContext = c;
                //添加子集
                AddEntityPropertyChild(newTvItem);
                parentNode.Items.Add(newTvItem);

            }

        }

        /// <summary>
        /// 收缩实体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newTvEntityItem_Collapsed(object sender, RoutedEventArgs e)
        {
            // Closed-folder image for an entity; its loaded properties stay in the tree.
            TreeViewItem tvi = (TreeViewItem)sender;
            DockPanel dpHead = (DockPanel)tvi.Header;
            TextBlock textBlock = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(dpHead) - 1; i++)
            {
                var uiChild = VisualTreeHelper.GetChild(dpHead, i);
                textBlock = uiChild as TextBlock;
                if (textBlock != null)
                    break;
            }

            TreeViewItem tv = (TreeViewItem)sender;
            tv.Header = Sylib.TVAddImg(textBlock.Text, "images/dialogImages/folderclosed.png");
        }
        //获取当前URL
        public static string GetURL()
        {
            // Reads window.location.href through the browser bridge and returns the text before
            // the last '/' character, dropping the final path segment.
            var window = HtmlPage.Window.GetProperty("location") as ScriptObject;
            var href = window.GetProperty("href");
            var webroot = href.ToString().Substring(0, href.ToString().LastIndexOf('/'));
            return webroot;
        }


        /// <summary>
        ///     初始化数据
        /// </summary>
        private void InitData()
        {
            // Order matters: SetDataSource creates five blank rows, InitDataSource fills them from
            // SrcCondition, and only then is the grid bound to the new collection.
            SetDataSource();
            InitDataSource();
            dgEasyExpression.ItemsSource = null;
            dgEasyExpression.ItemsSource = Templst;
        }

        /// <summary>
        ///    清除数据初始化数据
        /// </summary>
        public void ClearData()
        {
            // SrcCondition must be set, since its Items are cleared directly. Unlike InitData this
            // skips InitDataSource, so the rows are new ConditionItem objects holding whatever
            // their constructor gives.
            SrcCondition.Items.Clear();
            SetDataSource();
            dgEasyExpression.ItemsSource = null;
            dgEasyExpression.ItemsSource = Templst;

        }


        /// <summary>
        ///     设置数据源
        /// </summary>
        private void SetDataSource()
        {
            Templst = new ObservableCollection<ConditionItem>();
            // Always exactly five rows; the grid never grows or shrinks.
            for (int i = 0; i < 5; i++)
            {
                ConditionItem ss = new ConditionItem();
                Templst.Add(ss);
            }
        }

        /// <summary>
        ///     初始化数据源
        /// </summary>
        private void InitDataSource()
        {
            // Saved items are copied into the rows field by field, so editing a row does not
            // change SrcCondition until Save.
            if (SrcCondition != null && SrcCondition.Items.Count > 0)
            {
                int count = SrcCondition.Items.Count();
                for (int i = 0; i < count; i++)
                {
                    // Only the first five items fit; any further items are not shown, and Save
                    // rebuilds Items from the rows alone, so they are not kept.
                    if (i < 5)
                    {
                        Templst[i].BeforeSymbol = SrcCondition.Items[i].BeforeSymbol;
                        Templst[i].Source = SrcCondition.Items[i].Source;
                        Templst[i].SourceName = SrcCondition.Items[i].SourceName;
                        Templst[i].Operator = SrcCondition.Items[i].Operator;
                        Templst[i].Value = SrcCondition.Items[i].Value;
                        Templst[i].AfterSymbol = SrcCondition.Items[i].AfterSymbol;
                        Templst[i].Logic = SrcCondition.Items[i].Logic;
                    }
                }
            }
            else
            {
                // With no saved items every field becomes an empty string, so GetResult treats the
                // row as unused and an empty Logic would fall back to " && ".
                for (int i = 0; i < 5; i++)
                {
                    Templst[i].BeforeSymbol = "";
                    Templst[i].Source = "";
                    Templst[i].SourceName = "";
                    Templst[i].Operator = "";
                    Templst[i].Value = "";
                    Templst[i].AfterSymbol = "";
                    Templst[i].Logic = "";
                }
            }
        }

        /// <summary>
        ///     当左边解释更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvExpression_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView tv = sender as TreeView;
            var treeViewItem = (TreeViewItem)tv.SelectedItem;
            //屏蔽root
            if (treeViewItem != null && treeViewItem.Tag != null && treeViewItem.Tag.ToString() == "Root")
            {
                // Folders tagged Root, such as the variables folder, are refused with a warning
                // and leave the row unchanged.
                MessageBoxWindow messageBox = new MessageBoxWindow("提示信息", "不能添加根节点，请重新选择！", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                messageBox.Show();
                //不加这一句有时按钮点击失效
                ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, messageBox);
                return;
            }
            // The tree's Tag is the DataGridRow set in LoadingRow; it gives the ConditionItem to
            // write into and the comField combo that shows the choice.
            DataGridRow dr = tv.Tag as DataGridRow;
            ConditionItem conditionItem = null;
            ComboBox comField = dgEasyExpression.Columns[1].GetCellContent(dr).FindName("comField") as ComboBox;

            if (dr != null)
            {
                conditionItem = dr.DataContext as ConditionItem;
            }


            if (tv != null && tv.Items.Count > 0)
            {
                TreeNode dc = treeViewItem.DataContext as TreeNode;

                if (conditionItem != null && comField != null)
                {
                    // Source receives the expression text (ValueData) and SourceName the label,
                    // falling back to ValueData when there is no alias.
                    conditionItem.Source = dc.ValueData;
                    conditionItem.SourceName = string.IsNullOrEmpty(dc.AliasNAME) ? dc.ValueData : dc.AliasNAME;
                    var comboBoxItem1 = new ComboBoxItem();
                    // Slot 1 of comField is replaced by a zero-height item holding the label and
                    // then selected, so the closed combo shows the label; slot 1 is what
                    // comField_SelectionChanged treats as a chosen field and presets an operator
                    // for.
                    comboBoxItem1.Height = 0;
                    comboBoxItem1.Content = dc.AliasNAME;
                    comField.Items.RemoveAt(1);
                    comField.Items.Insert(1, comboBoxItem1);

                    comField.SelectedItem = comboBoxItem1;
                }
            }
        }

        /// <summary>
        ///     当左侧菜单下拉更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comField_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbx = sender as ComboBox;
            DataGridRow dr = cbx.Tag as DataGridRow;
            // Index 0 empties the row: source, operator, value, closing bracket and connector are
            // cleared, while the opening bracket is kept.
            if (cbx.SelectedIndex == 0)
            {
                ConditionItem dct = dr != null ? dr.DataContext as ConditionItem : null;
                cbx.SelectedItem = null;
                CleardgRowAfterData(dr);
                if (dct != null)
                {
                    dct.Source = null;
                    dct.SourceName = null;
                }
            }
            else
            {
                if (cbx.SelectedIndex == 1)
                {
                    // Index 1 is the slot holding the chosen field, so a default operator is
                    // offered.
                    SetOperation(dr);
                }
                else if (cbx.SelectedIndex == 2)
                {
                    // Index 2 deselects the combo and clears operator, value, closing bracket and
                    // connector, but leaves Source and SourceName as they were.
                    cbx.SelectedItem = null;
                    CleardgRowAfterData(dr);
                }
            }

        }
        /// <summary>
        /// 选择运算符
        /// </summary>
        /// <param name="dr"></param>
        private void SetOperation(DataGridRow dr)
        {
            DataGridRow dgr = dr;
            if (dgr != null)
            {

                ComboBox comOperation = dgEasyExpression.Columns[2].GetCellContent(dgr).FindName("comOperation") as ComboBox;
                if (comOperation == null) return;
                ConditionItem conditionItem = dgr.DataContext as ConditionItem;
                // Only when the row has no operator yet (null, empty or the blank " " entry, see
                // isSelectOperation) is index 5 chosen, which in GetOperation's list is "等于" with
                // value "=="; an existing operator is kept.
                if (comOperation!=null && isSelectOperation(conditionItem)&& comOperation.Items.Count>0)
                {
                    comOperation.SelectedIndex = 5;

                }
            }
        }

        private bool isSelectOperation(ConditionItem conditionItem)
        {
            // True when the operator is null, empty or only whitespace, and also when the row
            // itself is null.
            if (conditionItem != null && conditionItem.Operator != null)
            {
                if (string.IsNullOrEmpty(conditionItem.Operator.Trim()))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
         
        }


        /// <summary>
        ///     清除行之后的数据
        /// </summary>
        /// <param name="dr"></param>
        private void CleardgRowAfterData(DataGridRow dr)
        {
            DataGridRow dgr = dr;
            if (dgr != null)
            {
                // The bound fields are reset first; then each combo goes back to index 0, its
                // blank entry, and the value box is emptied, each control being found by column
                // index and name.
                ConditionItem dct = dgr.DataContext as ConditionItem;
                if (dct != null)
                {
                    dct.Operator = "";
                    dct.Value = "";
                    dct.AfterSymbol = "";
                    dct.Logic = "";
                }
                ComboBox comOperation = dgEasyExpression.Columns[2].GetCellContent(dgr).FindName("comOperation") as ComboBox;
                if (comOperation != null)
                {
                    comOperation.SelectedIndex = 0;
                }

                TextBox txtValue = dgEasyExpression.Columns[3].GetCellContent(dgr).FindName("txtValue") as TextBox;
                if (txtValue != null)
                {
                    txtValue.Text = "";
                }
                ComboBox comRightKh = dgEasyExpression.Columns[4].GetCellContent(dgr).FindName("comRightKh") as ComboBox;
                if (comRightKh != null)
                {
                    comRightKh.SelectedIndex = 0;
                }

                ComboBox comLogic = dgEasyExpression.Columns[5].GetCellContent(dgr).FindName("comLogic") as ComboBox;
                if (comLogic != null)
                {
                    comLogic.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        ///     绑定下拉框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgEasyExpression_LoadingRow(object sender, DataGridRowEventArgs e)
        {

            // Wires one grid row. Each combo gets its option list once and the row's ConditionItem
            // in Tag, and its selection is re-synced from the item; comField and the tree get the
            // DataGridRow in Tag. The tree is built here, so every row has its own copy.
            ConditionItem conditionItem = e.Row.DataContext as ConditionItem;
           
            ComboBox comLeftKh = dgEasyExpression.Columns[0].GetCellContent(e.Row).FindName("comLeftKh") as ComboBox;
            var lst1 = GetLeftKh();
            if (comLeftKh != null && comLeftKh.ItemsSource == null)
            {
                comLeftKh.Tag = conditionItem;
                comLeftKh.ItemsSource = lst1;
                comLeftKh.DisplayMemberPath = "Name";
            }
            // Matching is on Value: a saved " " selects the blank entry, while an empty string
            // matches nothing and leaves the combo unselected.
            comLeftKh.SelectedItem = lst1.FirstOrDefault(p => p.Value == conditionItem.BeforeSymbol);

            // 表达式
            TreeView tvExpression = dgEasyExpression.Columns[1].GetCellContent(e.Row).FindName("tvExpression") as TreeView;
            ComboBox comField = dgEasyExpression.Columns[1].GetCellContent(e.Row).FindName("comField") as ComboBox;
            comField.Tag = e.Row;
            if (tvExpression != null)
            {
                // The tree's selection handler reads this Tag to find which row to write into.
                tvExpression.Tag = e.Row;
                tvExpression.SelectedItemChanged += tvExpression_SelectedItemChanged;
                this.InitTvFiledData(tvExpression);
            }
            //初始化表达式
            var comboBoxItem = comField.Items[1] as ComboBoxItem;
            // A saved SourceName is shown by writing it into slot 1 of comField, the same slot
            // tvExpression_SelectedItemChanged replaces on a new choice.
            if (comboBoxItem != null && conditionItem != null && !string.IsNullOrEmpty(conditionItem.SourceName))
            {
                comboBoxItem.Content = conditionItem.SourceName;
                comField.SelectedItem = comboBoxItem;
            }

            ComboBox comOperation = dgEasyExpression.Columns[2].GetCellContent(e.Row).FindName("comOperation") as ComboBox;
            var lst2 = GetOperation();
            if (comOperation != null && comOperation.ItemsSource == null)
            {
                comOperation.Tag = conditionItem;
                comOperation.ItemsSource = lst2;
                comOperation.DisplayMemberPath = "Name";
            }
            comOperation.SelectedItem = lst2.FirstOrDefault(p => p.Value == conditionItem.Operator);

            ComboBox comRightKh = dgEasyExpression.Columns[4].GetCellContent(e.Row).FindName("comRightKh") as ComboBox;
            var lst3 = GetRightKh();
            if (comRightKh != null && comRightKh.ItemsSource == null)
            {
                comRightKh.Tag = conditionItem;
                comRightKh.ItemsSource = lst3;
                comRightKh.DisplayMemberPath = "Name";
            }
            comRightKh.SelectedItem = lst3.FirstOrDefault(p => p.Value == conditionItem.AfterSymbol);

            ComboBox comLogic = dgEasyExpression.Columns[5].GetCellContent(e.Row).FindName("comLogic") as ComboBox;
            var lst4 = GetLogic();
            if (comLogic != null && comLogic.ItemsSource == null)
            {
                comLogic.Tag = conditionItem;
                comLogic.ItemsSource = lst4;
                comLogic.DisplayMemberPath = "Name";
            }
            comLogic.SelectedItem = lst4.FirstOrDefault(p => p.Value == conditionItem.Logic);
        }

        /// <summary>
        ///     左侧括号下拉更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comLeftKh_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbx = (ComboBox)sender;
            var v1 = cbx.SelectedItem as KeyValue;
            // Tag holds the row's ConditionItem; the chosen entry's Value, the bracket text, is
            // stored as BeforeSymbol.
            ConditionItem k1 = cbx.Tag as ConditionItem;
            if (k1 != null && v1 != null)
            {
                k1.BeforeSymbol = v1.Value.ToString();
            }

        }
        /// <summary>
        ///     运算符下拉更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            ComboBox cbx = (ComboBox)sender;
            var v1 = cbx.SelectedItem as KeyValue;
            // Stores the symbol, e.g. ">=", rather than the Chinese label; GetResult maps it back
            // to the label through GetOperation.
            ConditionItem k2 = cbx.Tag as ConditionItem;
            if (k2 != null && v1 != null)
            {
                k2.Operator = v1.Value.ToString();
            }

        }
        /// <summary>
        ///     右括号下拉更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comRightKh_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbx = (ComboBox)sender;
            var v3 = cbx.SelectedItem as KeyValue;
            ConditionItem k3 = cbx.Tag as ConditionItem;
            if (k3 != null && v3 != null)
            {
                // Stores the closing bracket text, or " " for the blank entry, as AfterSymbol.
                k3.AfterSymbol = v3.Value.ToString();
            }

        }

        /// <summary>
        ///     条件下拉更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comLogic_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbx = (ComboBox)sender;
            var v4 = cbx.SelectedItem as KeyValue;
            ConditionItem k4 = cbx.Tag as ConditionItem;
            if (k4 != null && v4 != null)
            {
                // Stores "&&", "||" or " " for the blank entry as Logic.
                k4.Logic = v4.Value.ToString();
            }

        }


        /// <summary>
        ///     数据源_左侧
        /// </summary>
        /// <returns></returns>
        private List<KeyValue> GetLeftKh()
        {
            // A blank entry plus one to five opening brackets; the blank's Value is " ", which
            // GetResult trims away.
            return new List<KeyValue> { new KeyValue { Name = " ", Value = " " }, new KeyValue { Name = "(", Value = "(" }, new KeyValue { Name = "((", Value = "((" }, new KeyValue { Name = "(((", Value = "(((" }, new KeyValue { Name = "((((", Value = "((((" }, new KeyValue { Name = "(((((", Value = "(((((" } };
        }

        /// <summary>
        ///     数据源_右侧
        /// </summary>
        /// <returns></returns>
        private List<KeyValue> GetRightKh()
        {
            // Closing counterpart of GetLeftKh: a blank entry plus one to five closing brackets.
            return new List<KeyValue> { new KeyValue { Name = " ", Value = " " }, new KeyValue { Name = ")", Value = ")" }, new KeyValue { Name = "))", Value = "))" }, new KeyValue { Name = ")))", Value = ")))" }, new KeyValue { Name = "))))", Value = "))))" }, new KeyValue { Name = ")))))", Value = ")))))" }, };

        }

        /// <summary>
        ///     数据源_条件
        /// </summary>
        /// <returns></returns>
        private List<KeyValue> GetLogic()
        {
            // The blank entry's Value is a single space, which GetResult appends unchanged and
            // does not treat as an empty Logic, so no default " && " is added for it.
            return new List<KeyValue> { new KeyValue { Name = "  ", Value = " " }, new KeyValue { Name = "并且", Value = "&&" }, new KeyValue { Name = "或者", Value = "||" } };
        }

        /// <summary>
        ///     数据源_运算符
        /// </summary>
        /// <returns></returns>
        private List<KeyValue> GetOperation()
        {
            // Order matters: SetOperation presets index 5, which is "==" here.
            return new List<KeyValue> 
            { 
                new KeyValue { Name = "  ", Value = " " }, 
                new KeyValue { Name = "大于", Value = ">" }, 
                new KeyValue { Name = "大于等于", Value = ">=" }, 
                new KeyValue { Name = "小于", Value = "<" }, 
                new KeyValue { Name = "小于等于", Value = "<=" }, 
                new KeyValue { Name = "等于", Value = "==" }, 
                new KeyValue { Name = "不等于", Value = "!=" } 
            };
        }


        /// <summary>
        ///     生成表达式
        /// </summary>
        public KeyValue GetResult()
        {
            // Builds Value (the expression) and Name (the display text) by concatenating every
            // used row in order. Example: row 1 with "(", Source "result", SourceName "处理结果", ">",
            // "1", ")", Logic "||", and row 2 with Source "remark", SourceName "处理意见", "==", "ok"
            // and Logic "" give Value "(result>1)||remark==ok && " and Name "(处理结果大于1) 或者 处理意见等于ok
            // 并且 " before the trailing connectors are trimmed.
            KeyValue k = new KeyValue();
            if (Templst != null && Templst.Count > 0)
            {
                for (int i = 0; i < Templst.Count; i++)
                {
                    ConditionItem ci = Templst[i];

                    // Rows without a Source are skipped entirely, whatever else they hold.
                    if (ci != null && !string.IsNullOrEmpty(ci.Source))
                    {
                        if (!string.IsNullOrEmpty(ci.BeforeSymbol))
                        {
                            k.Value = k.Value + ci.BeforeSymbol.Trim();
                            k.Name = k.Name + ci.BeforeSymbol.Trim();
                        }
                        if (!string.IsNullOrEmpty(ci.Source))
                        {
                            k.Value = k.Value + ci.Source.Trim();
                            k.Name = k.Name + ci.SourceName.Trim();
                        }
                        if (!string.IsNullOrEmpty(ci.Operator))
                        {
                            k.Value = k.Value + ci.Operator.Trim();
                            // Name gets the operator's Chinese label, looked up by value in
                            // GetOperation; an unknown operator adds nothing to Name.
                            var operators = GetOperation().FirstOrDefault(p => p.Value == ci.Operator);
                            if (operators != null)
                            {
                                k.Name = k.Name + operators.Name.Trim();
                            }
                        }
                        if (!string.IsNullOrEmpty(ci.Value))
                        {
                            k.Value = k.Value + ci.Value.Trim();
                            k.Name = k.Name + ci.Value.Trim();
                        }

                        if (!string.IsNullOrEmpty(ci.AfterSymbol))
                        {
                            k.Value = k.Value + ci.AfterSymbol.Trim();
                            k.Name = k.Name + ci.AfterSymbol.Trim();
                        }
                        if (!string.IsNullOrEmpty(ci.Logic))
                        {
                            // Logic is appended untrimmed; for the blank " " entry only a space
                            // goes into Value and nothing into Name.
                            k.Value = k.Value + ci.Logic;
                            if (ci.Logic.ToLower() == "&&")
                            {
                                k.Name = k.Name + " 并且 ";
                            }
                            else if (ci.Logic.ToLower() == "||")
                            {
                                k.Name = k.Name + " 或者 ";
                            }

                        }
                        else
                        {
                            // An empty or null Logic, as in a freshly initialised row, joins the
                            // next row with AND by default.
                            k.Value = k.Value + " && ";
                            k.Name = k.Name + " 并且 ";
                        }

                    }

                }
                // Trailing whitespace goes first, then trailing '&' and '|' characters. In the
                // example, "(result>1)||remark==ok && " becomes "(result>1)||remark==ok " with the
                // space before "&&" kept. With no used row Value becomes null.
                k.Value = string.IsNullOrEmpty(k.Value) ? null : k.Value.TrimEnd().TrimEnd('&').TrimEnd('&').TrimEnd('|').TrimEnd('|');
                // Name drops its last connector word: the trimmed text ends in "并且", so Getlogic
                // returns it and two characters are cut, giving "(处理结果大于1) 或者 处理意见等于ok " with its
                // trailing space.
                if (!string.IsNullOrEmpty(k.Name) && Getlogic(k.Name.TrimEnd()) != null)
                {
                    k.Name = k.Name.TrimEnd().Substring(0, k.Name.TrimEnd().Count() - 2);
                }
            }
            return k;
        }


        private string Getlogic(string str)
        {
            // Returns the last two characters when they form one of the connector words 并且 or 或者,
            // otherwise null; text shorter than two characters gives null.
            string rtval = null;
            if (str.Count() >= 2)
            {
                rtval = str.Substring(str.Count() - 2, 2);
            }

            if (rtval != null && (rtval.Trim() == "并且" || rtval.Trim() == "或者"))
            {
                return rtval;
            }
            return null;

        }


        /// <summary>
        ///     保存
        /// </summary>
        public void Save()
        {
            // Without SrcCondition nothing happens.
            if (SrcCondition == null)
                return;
            // Items are cleared before anything else, so a grid with no used row leaves
            // SrcCondition without items while its Name and Value keep their old text.
            SrcCondition.Items.Clear();
            KeyValue k = GetResult();
            if (!string.IsNullOrEmpty(k.Value))
            {
                SrcCondition.Name = k.Name;
                SrcCondition.Value = k.Value;
                // The row objects themselves are added, so SrcCondition.Items and Templst hold the
                // same ConditionItem instances.
                foreach (ConditionItem item in Templst)
                {
                    if (!string.IsNullOrEmpty(item.Source))
                    {
                        SrcCondition.Items.Add(item);
                    }
                }
                // A non-empty Value means at least one row had a Source and was added above, so
                // Last() has an element.
                var lastItem = SrcCondition.Items.Last();
                if (lastItem != null && !string.IsNullOrEmpty(lastItem.Logic))
                {
                    if (lastItem.Logic.Trim().ToLower() == "&&" || lastItem.Logic.Trim().ToLower() == "||")
                    {
                        // A trailing && or || is removed from the last item; since that item is
                        // shared with Templst, the grid row loses its connector as well. A blank "
                        // " connector is kept.
                        lastItem.Logic = null;
                    }
                }
            }
        }

    }
}
