using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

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
