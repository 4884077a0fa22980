/*
 * String codes for template parameter kinds; Org, Level, Kind and Ld match OrgBigKindType's
 * values.
 */
using System.Windows;

namespace VALRELIO.Workflow.Designer
{
    public class TempateParmType
    {
        public const string Org = "org";
        public const string Level = "level";
        public const string Kind = "kind";
        public const string Ld = "ld";
        public const string Unit = "unit";
    }
}
