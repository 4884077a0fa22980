/*
 * Wizard page that passes its node to the embedded controlUnit editor when loaded, and hands Save
 * on to that editor. ReceiveNode must be set before the page loads, because the editor only
 * receives it in the Loaded handler.
 */
using System.Windows;
using System.Windows.Controls;

namespace VALRELIO.Workflow.Designer
{
    public partial class PgProcessBase : WizardSetp
    {
        private VALRELIO.Workflow.Process.Node _unit;
        public VALRELIO.Workflow.Process.Node ReceiveNode
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
            }
        }
        public PgProcessBase()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ProcessStepBase_Loaded);
        }

        private void ProcessStepBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Assigning a non-null node makes controlUnit fill its text boxes.
            controlUnit.ReceiveNode = ReceiveNode;
        }

        public override void Save()
        {
            controlUnit.Save();
        }


    }
}
