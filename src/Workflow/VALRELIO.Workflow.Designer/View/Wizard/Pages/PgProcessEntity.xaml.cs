/*
 * Wizard page for choosing a process's entities. When the page loads it hands its entity list to
 * the embedded selection control, which ticks entries already in the list and records changes in
 * the shared node-entity list.
 */
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 全局实体参数步骤
    /// </summary>
    public partial class PgProcessEntity : WizardSetp
    {
        private ProcessList<Entity> _receiveEntitylst;

        public PgProcessEntityEvents _frmEntityEvents;

        public ProcessList<Entity> ReceiveEntitylst
        {
            get
            {
                return this._receiveEntitylst;
            }

            set
            {
                this._receiveEntitylst = value;
            }
        }

        public PgProcessEntity()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ProcessStepEntity_Loaded);

        }

        private void ProcessStepEntity_Loaded(object sender, RoutedEventArgs e)
        {
            // The list is read at load time, so it must be assigned before the page loads; each
            // Loaded event reloads the control.
            this.controlEntity.ReceiveEntitylst = this.ReceiveEntitylst;
        }


    }
}
