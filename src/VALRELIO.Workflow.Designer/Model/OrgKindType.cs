/*
 * Groups short string codes into three constant-only classes: fine-grained kind codes, broader
 * category codes, and range starting points.
 */
using System;
using System.Windows;

namespace VALRELIO.Workflow.Designer
{
    public class OrgKindType
    {
        /// <summary>
        /// 具体的人员类型
        /// </summary>
        public const string Dpt = "d";
        /// <summary>
        /// Same member name as OrgBigKindType.Pos but a different code ("p" versus "pos"), so
        /// callers must qualify the class name.
        /// </summary>
        public const string Pos = "p";
        public const string Ps = "s";
        public const string PosStation = "pg";
        public const string Role=  "r";
        public const string Group = "rg";

        public const string Pmg = "pmg";
        public const string Pms = "pms";

        /// <summary>
        /// Ld here and Pms above carry the same codes ("ld", "pms") as their namesakes in
        /// OrgBigKindType.
        /// </summary>
        public const string Ld = "ld";
        
    }
    public class OrgBigKindType
    {
        /// <summary>
        /// 具体的人员类型
        /// </summary>
        public const string Org = "org";
        public const string Pos = "pos";
        public const string Role = "role";
        public const string Ld = "ld";
        public const string Pms = "pms";
        public const string Level = "level";
        public const string Kind = "kind";
        public const string Type = "type";
    }
    public class OrgRangeStartType
    {
        /// <summary>
        /// 具体的人员类型
        /// </summary>
        public const string StartUser = "startuser";
        /// <summary>
        /// Range starting points are matched as lowercase words, e.g. "rootunit".
        /// </summary>
        public const string RootUnit = "rootunit";
        public const string PrevUnit = "prevunit";
        public const string CurrentUser = "currentuser";
        public const string TaskUnit = "taskunit";
    }
}
