/*
 * Gives DesignerViewModel a concrete, non-generic ModelSource type.
 */
using System.Windows.Controls;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Chart.Diagrams.UI;

namespace VALRELIO.Workflow.Designer
{
    public class DesignerViewModelSource : ModelSource<DesignerViewModel> { }
}
