/*
 * Static slots shared across the designer for the window currently open (parent or nested) and for
 * the node being edited together with its clone.
 */
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process;

namespace VALRELIO.Workflow.Designer
{
    public class CurrentWinInfo
    {
        public static ChildWindow CurrentParentWindow { get; set; } //当前父窗口
        public static MyFrmChildWindow CurrentUnitWindow { get; set; }//当前嵌套窗口

        public static Node SrcNode { get; set; }//源节点信息
        public static Node CloneNode { get; set; }//克隆节点信息
    }
}
