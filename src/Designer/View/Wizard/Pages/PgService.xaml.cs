/*
 * Passes a ServiceTask's Service, and the task itself as current node, to the embedded service
 * control, and forwards Save to that control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Designer.Tool;

namespace VALRELIO.Workflow.Designer
{
    public partial class PgService : WizardSetp
    {
        /// <summary>
        /// Checked by SetValue as a guard: while true, the control is not reassigned.
        /// </summary>
        bool setValue = false;
        private ServiceTask _receiveServiceTask;
        public ServiceTask ReceiveServiceTask
        {
            get { return _receiveServiceTask; }
            set {
                _receiveServiceTask = value;
                // The control is filled as soon as the task is assigned, and again when the page
                // loads.
                SetValue();
            }
        }

        public PgService()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(PgService_Loaded);
        }


        void PgService_Loaded(object sender, RoutedEventArgs e)
        {
            SetValue();         
        }

        /// <summary>
        /// Reads ReceiveServiceTask.Service, so ReceiveServiceTask must be set before the page
        /// loads.
        /// </summary>
        private void SetValue()
        {
            if (setValue)
            {
                return;
            }
            controlService.SrcService = ReceiveServiceTask.Service;
            controlService.CurrentNode = ReceiveServiceTask;
        }

        public override void Save()
        {
            controlService.Save();
        }
    }
}
