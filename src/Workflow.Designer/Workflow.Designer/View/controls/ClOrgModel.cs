/*
 * Tree item data: an OrgResult plus a Loaded flag guarding lazy child loading.
 */
using System.ComponentModel;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject;

namespace VALRELIO.Workflow.Designer
{
        public class OrgNodeInfo : OrgResult
        {
            public bool Loaded;
            public bool IsAddStartName { get; set; }
        }
}
