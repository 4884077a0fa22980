/*
 * Plain data types for template trees. TreeRoot names a root, keeps its top-level TreeNode list,
 * and acts as its own equality comparer. TreeNode carries a template's type, alias, values and
 * description, plus its parameter list and child nodes.
 */
using System.Collections.Generic;
using System.Windows;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace VALRELIO.Workflow.Designer
{
    public class TreeRoot:IEqualityComparer<TreeRoot>
    {
        public string NAME { get; set; }
        public string AliasNAME { get; set; }
        public List<TreeNode> TreeNodelst = new List<TreeNode>();
        /// <summary>
        /// Compares NAME only, so two roots with different alias or nodes still count as equal. A
        /// null x or y throws.
        /// </summary>
        public bool Equals(TreeRoot x, TreeRoot y)
        {
            return x.NAME == y.NAME;
        }

        public int GetHashCode(TreeRoot obj)
        {
            return obj.ToString().GetHashCode();
        }

    }
    /// <summary>
    /// 树节点类
    /// </summary>
    public class TreeNode
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 别名
        /// </summary>
        public string AliasNAME { get; set; }
        /// <summary>
        /// 完整的值
        /// </summary>
        public string FullValueData { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public string ValueData { get; set; }
        /// <summary>
        /// 模板参数替换name
        /// </summary>
        public string TemplateReplaceName { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string description { get; set; }
        public bool Loaded;
        public object SrcSource;
        /// <summary>
        /// ClTemplate shows these parameters in its parameter grid. Its CheckParamValue rejects any
        /// whose ValueData is null or empty.
        /// </summary>
        public List<TreeNodeParam> TreeNodeParamlst = new List<TreeNodeParam>();
        public List<TreeNode> TreeNodeLst = new List<TreeNode>();
    }
}
