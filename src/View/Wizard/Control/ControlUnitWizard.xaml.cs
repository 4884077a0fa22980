/*
 * Lets the user edit a node's name and description: assigning a non-null node fills two text boxes
 * from it, and Save writes the boxes back to that same node.
 */
using System.Windows;
using System.Windows.Controls;

using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Resources;
using VALRELIO.Workflow.Process;
namespace VALRELIO.Workflow.Designer
{
    public partial class ControlUnitWizard : UserControl
    {
        private Node _unit;
        public Node ReceiveNode
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
                // Assigning null keeps the old text in the boxes.
                if (_unit != null)
                {
                    InitData();
                }
            }
        }
        public ControlUnitWizard()
        {
            InitializeComponent();
        }

        private void InitData()
        {
            if (ReceiveNode == null)
            {
                return;
            }
            // The name is read here and written in Save under the same key, so the two calls must
            // stay in step; a null or empty name shows as an empty box.
            txtName.Text = string.IsNullOrEmpty(ReceiveNode.Names.GetValue("")) ? "" : ReceiveNode.Names.GetValue("");
            txtDescription.Text = ReceiveNode.Description == null ? "" : ReceiveNode.Description;
        }
        public void Save()
        {
            // Call only after ReceiveNode has been set.
            ReceiveNode.Names.SetValue(txtName.Text, "");
            ReceiveNode.Description = txtDescription.Text;
        }
    }
    
}
