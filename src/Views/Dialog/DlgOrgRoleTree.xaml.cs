/*
 * Dialog that lets the user pick an item from a ClRoleTree and stores its full name and full ID in
 * the inherited ExpressionKeyValue. The inherited Kind is handed to the tree as RoleKind on load,
 * and a double click on a leaf acts like OK.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgOrgRoleTree : MyExpressChildWindow
    {
        public DlgOrgRoleTree()
        {
            InitializeComponent();
            MouseRightButtonDown += CloseRightKey;

            Loaded += DlgOrgRoleTree_Loaded;
            controlRoleTree.DoubleClicked += controlRoleTree_DoubleClicked;
        }

        private void CloseRightKey(Object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// DoubleClicked is raised by leaf items of kind s and r, and goes through the same checks
        /// as OK.
        /// </summary>
        private void controlRoleTree_DoubleClicked(object sender, EventArgs e)
        {
            OKButton_Click(null, null);
        }

        private void DlgOrgRoleTree_Loaded(object sender, RoutedEventArgs e)
        {
            controlRoleTree.RoleKind = Kind;
        }

        /// <summary>
        /// With nothing selected, a message box is shown and the dialog stays open. Any selected
        /// item with an OrgNodeInfo tag is accepted, including expandable ones: FullName becomes
        /// the name, FullID the value, and OperateDoBackExpression runs before the dialog closes.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.controlRoleTree.roleTreeView.SelectedItem == null)
            {
                MessageBoxWindow msg = new MessageBoxWindow("提示信息", "请选择要添加的角色！", MessageBoxButtons.OK, MessageBoxIcon.None);
                msg.Show();
                // Passes the parent window, or the unit window when no parent is set, together
                // with the message box.
                ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow == null? CurrentWinInfo.CurrentUnitWindow:CurrentWinInfo.CurrentParentWindow ,msg);

                return;
            }

            TreeViewItem groupRoleNode = controlRoleTree.roleTreeView.SelectedItem as TreeViewItem;

            if (groupRoleNode.Tag != null)
            {
                OrgNodeInfo Org = (OrgNodeInfo)groupRoleNode.Tag;
                this.ExpressionKeyValue.Name = Org.FullName;
                this.ExpressionKeyValue.Value = Org.FullID;

                OperateDoBackExpression();
            }

            // An item without a tag still closes the dialog with true and leaves the expression
            // unchanged.
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }
    }
}
