/*
 * Static helpers that end a node edit dialog and report its outcome to the dialog's NodeContext
 * through DialogCloseAfter.
 */
using VALRELIO.Workflow.Process;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Utils;
using VALRELIO.Runtime;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 对象处理
    /// </summary>
    public class NodeHandler
    {
        public static void CancelAfter(MyFrmChildWindow childWindow)
        {
            // A null Result is still passed on below; only a non-null one gets its Cancel flag
            // set.
            if (childWindow.Result != null)
                childWindow.Result.Cancel = true;
            childWindow.NodeContext.DialogCloseAfter(childWindow.Result);
        }

        public static void SaveAfter(Node srcNode, Node targetNode, MyFrmChildWindow childWinow)
        {
            // The target node and the XML string returned by CloneNode are stored on Result before
            // the context sees it; the save flags are set only afterwards.
            string nodeXml = CloneTools.CloneNode(srcNode, targetNode, true, false);
            childWinow.Result.Node = targetNode;
            childWinow.Result.NodeXml = nodeXml;
            childWinow.NodeContext.DialogCloseAfter(childWinow.Result);
            childWinow.isSave = true;
            childWinow.DialogResult = true;
        }
    }
}
