/*
 * Wizard page for choosing which event starts a process. On Loaded it hands its process to the
 * embedded control, which loads the trigger and start rule, and Save forwards to that control's
 * Save.
 */
using System.Windows;
using VALRELIO.Workflow.Process;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 流程实体事件参数步骤
    /// </summary>
    public partial class PgProcessEntityEvents : WizardSetp
    {
        Process.Process _unit;
        public Process.Process ReceiveNode
        {
            get { return this._unit; }
            set { this._unit = value; }
        }

        public PgProcessEntityEvents()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ProcessStepEntityEvents_Loaded);
        }

        private void ProcessStepEntityEvents_Loaded(object sender, RoutedEventArgs e)
        {
            // A null process leaves the control unloaded, so ReceiveNode must be set before the
            // page loads.
            controlEntityEventsWizard.SrcProcess = ReceiveNode;
        }

        public override void Save()
        {
            controlEntityEventsWizard.Save();
        }
    }
}
