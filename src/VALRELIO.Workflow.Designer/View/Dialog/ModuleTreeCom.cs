/*
 * Builds a module tree in a TreeView on demand: the constructor loads the top level, and a
 * folder's children are fetched only when it is first expanded. Every item whose IsLeaf is false
 * gets an empty placeholder child so the tree shows it as expandable. The first expand clears the
 * placeholder, queries by the item's FullCode and marks the node as loaded in its Tag. The shared
 * currentNode field tells GetCatalogResult where the returned items go: the tree root when it is
 * null, otherwise that node. Each node keeps its ModuleTreeResult in DataContext and shows an
 * icon, chosen by IsBizComponent, beside its name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Designer.View
{
    /// <summary>
    /// 模块树,包括模块下的业务组件
    /// </summary>
    public class ModuleTreeCom
    {
        /// <summary>
        /// 树控件
        /// </summary>
        private TreeView tree;
        /// <summary>
        /// 当前节点
        /// </summary>
        private TreeViewItem currentNode;
        /// <summary>
        /// 节点类型为目录，对应的图片
        /// </summary>
        private string ImageFolderPath = "images/dialogImages/FolderClosed.png";
        /// <summary>
        /// 节点类型为业务组件，对应的图片
        /// </summary>
        private string ImageBizComponentPath = "images/dialogImages/ModuleLeaf.png";

        /// <summary>
        /// 初始化树
        /// </summary>
        /// <param name="tree">需要初始化的树</param>
        public ModuleTreeCom(TreeView tree)
        {
            // The tree is stored before GetCatalog runs, since GetCatalogResult adds the top-level
            // items to it.
            this.tree = tree;
            GetCatalog();
        }

        #region 获取目录树
        /// <summary>
        /// 获取目录树
        /// </summary>
        /// <param name="parentNode"></param>
        private void GetCatalog(TreeViewItem parentNode = null)
        {
            // Null here means the results belong at the root.
            this.currentNode = parentNode;
            AppStaticWebRequest web = new AppStaticWebRequest();
            if (parentNode == null)
            {
                //获取一级目录
                web.QueryModuleTreeByParentFullCode(GetCatalogResult);
            }
            else
            {
                //获取该节目录点的子节点
                ModuleTreeResult parent = parentNode.DataContext as ModuleTreeResult;
                // Removes the placeholder child before the real children are added.
                parentNode.Items.Clear();
                // currentNode is set again when the reply arrives, because another expand may have
                // changed the field while this request was pending; this makes the results land
                // under this parentNode.
                web.QueryModuleTreeByParentFullCode(r => { this.currentNode = parentNode; GetCatalogResult(r); }, parent.FullCode);
            }
        }

        /// <summary>
        /// 获取目录树结果 
        /// </summary>
        /// <param name="result"></param>
        private void GetCatalogResult(List<ModuleTreeResult> result)
        {
            // A null or empty reply means the folder has no children, so its items are cleared and
            // it no longer shows an expander; at the root nothing is added.
            if (result == null || result.Count <= 0)
            {
                if (this.currentNode != null)
                {
                    this.currentNode.Items.Clear();
                }
                return;
            }
            foreach (ModuleTreeResult item in result)
            {
                TreeViewItem node = new TreeViewItem();
                // DataContext keeps the result so a later expand can read its FullCode.
                node.DataContext = item;//用于保存树节点数据
                //判断节点类型为业务组件还是目录
                if (item.IsBizComponent)
                {
                    //显示业务组件图片和名称               
                    node.Header = NodeImg(item.Name, ImageBizComponentPath);
                }
                else
                {
                    //显示目录图片和名称                   
                    node.Header = NodeImg(item.Name, ImageFolderPath);
                }

                //判断目录是否有子节点
                if (!item.IsLeaf)
                {
                    //给子节点加一个默认节点，当展开时，填充真正的子节点
                    node.Items.Add(new TreeViewItem());
                    //注册目录是否展开事件
                    node.Expanded += TreeNode_Expanded;
                }

                // Where each item goes depends on currentNode as it stands when the reply is
                // handled.
                if (this.currentNode == null)
                {
                    this.tree.Items.Add(node);//将节点添加到树
                }
                else
                {
                    this.currentNode.Items.Add(node);//将节点添加到树
                }
            }
        }
        #endregion

        #region 创建树节点图片
        /// <summary>
        /// 创建树节点图片
        /// </summary>
        /// <param name="name">节点名称</param>
        /// <param name="imgPath">图片路径</param>
        /// <returns>节点图片</returns>
        private DockPanel NodeImg(string name, string imgPath)
        {
            //用来放外层装饰包括图片包括名称
            DockPanel dp = new DockPanel();
            //文本名称
            TextBlock tb = new TextBlock();
            // A null name shows as empty text.
            tb.Text = name == null ? "" : name;
            tb.VerticalAlignment = VerticalAlignment.Center;
            //图片    
            Image img = new Image();
            img.Stretch = Stretch.None;
            // Builds a component path into this assembly's resources, for example
            // "/VALRELIO.Workflow.Designer;component/images/dialogImages/FolderClosed.png".
            string url = "/VALRELIO.Workflow.Designer;component/" + imgPath;
            img.Source = new BitmapImage(new Uri(url, UriKind.Relative));

            // The image is added first so it sits on the left, and the text, as the last child,
            // fills the rest of the DockPanel.
            dp.Children.Add(img);//先加图片,再添加文本
            dp.Children.Add(tb);
            return dp;
        }
        #endregion

        #region 展开树节点触发事件
        /// <summary>
        /// 当展开节点判断该节目是否检索过子节点，如果没有，调用检索事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeNode_Expanded(object sender, RoutedEventArgs e)
        {
            // The "loaded" mark is set as soon as the request is sent, not when it returns.
            // Expanding again, whether while waiting or after any reply, therefore doesn't query
            // again.
            TreeViewItem node = (TreeViewItem)sender;
            //判断节点是否检索过
            if (node.Tag != null && node.Tag.ToString() == "loaded")
            {
                return;
            }
            //获取该节点对应的子节点
            GetCatalog(node);
            //该节点已经获取过子节点，则做个标记，下次不再获取
            node.Tag = "loaded";
        }
        #endregion
    }
}
