/*
 * Plain data holder for one organization tree node, with five settable strings. It has no logic,
 * and any of its values may be null.
 */
namespace VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject
{
    /// <summary>
    /// Json 返回数据的对象：用于组织树的节点
    /// </summary>
    public class OrgResult
    {
        public string ID { get; set; }
        public string FullID { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public string Kind { get; set; }
    }
}
