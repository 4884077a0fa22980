/*
 * Carries the result of DlgOrgRange: the chosen organisation node and, for kinds that show the
 * range type panel, the selected expression.
 */
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject;

namespace VALRELIO.Workflow.Designer
{
    public class OrgRangeInfoSelect
    {
        private string _rangeTypeExpress;
        /// <summary>
        /// Starts as an empty node, so OrgNodeInfo is never null unless set to null.
        /// </summary>
        private OrgNodeInfo orgNodeInfo = new OrgNodeInfo();

        public OrgNodeInfo OrgNodeInfo
        {
            get { return orgNodeInfo; }
            set { orgNodeInfo = value; }
        }

        public string RangeTypeExpress
        {
            get { return _rangeTypeExpress; }
            set { _rangeTypeExpress = value; }
        }
    }
}
