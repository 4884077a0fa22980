/*
 * Wizard step that shows the organisation range picker; on each load it hands ReceiveOrgs to the
 * embedded control, so the list must be assigned before the page loads.
 */
namespace VALRELIO.Workflow.Designer
{
    using VALRELIO.Workflow.Process.Common;
    using VALRELIO.Workflow.Process.Validators;
    using System.Windows;
    using System.Windows.Controls;

    public partial class PgProcessOrgsRange : WizardSetp
    {
        public ProcessList<Executor> ReceiveOrgs { get; set; }

        public PgProcessOrgsRange()
        {
            this.InitializeComponent();
            base.Loaded += new RoutedEventHandler(this.PgProcessOrgsRange_Loaded);
        }

        private void PgProcessOrgsRange_Loaded(object sender, RoutedEventArgs e)
        {
            this.controlOrgsRange.ReceiveData = this.ReceiveOrgs;
        }
    }
}
