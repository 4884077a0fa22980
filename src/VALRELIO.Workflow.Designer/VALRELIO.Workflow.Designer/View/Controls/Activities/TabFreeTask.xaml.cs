/*
 * Edits a free task by passing the page's FreeTask and its validation results to the inner
 * controlUnit when the page loads. It then asks controlUnit to mark errors if there are results to
 * mark. Save hands the work to controlUnit.Save and reports whether it succeeded.
 */
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabFreeTask : MyTabBasePage
    {
        public FreeTask Unit { get; set; }
        public string UITemplateType { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }
        public TabFreeTask()
        {
            InitializeComponent();
            // Unit and ErrorsResults are read only in this Loaded handler, so callers must set
            // them before the page is loaded.
            this.Loaded += new RoutedEventHandler(ControlFreeTaskBase_Loaded);
        }

        void ControlFreeTaskBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.controlUnit.ReceiveNode = Unit;
            this.controlUnit.ErrorsResults = ErrorsResults;
            ValidaUI();            
        }

        public void ValidaUI()
        {
            // Without validation results there is nothing to mark, so controlUnit is not asked to
            // validate.
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }
            controlUnit.ValidaUI();
        }

        public override bool Save()
        {
            bool result = true;

            // Returns false as soon as the inner control fails to save, and true otherwise.
            if (!this.controlUnit.Save())
            {
                result = false;
                return result;
            }

            return result;
        }
    }
}
