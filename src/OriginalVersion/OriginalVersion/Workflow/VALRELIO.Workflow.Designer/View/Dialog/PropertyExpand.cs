/*
 * Pairs a workflow property with a check flag, giving the picker dialog's grid one selectable row
 * per property.
 */
using System.ComponentModel;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
  public class PropertyExpand 
  {
    public PropertyExpand()
    {
       
    }

    public Property Property { get; set; }

    public bool IsChecked { get; set; }
    
  }
}
