/*
 * Base for wizard dialogs, adding two empty virtual hooks, DisplayFrmStep and Save, for concrete
 * wizards to override; both constructors only forward to MyFrmChildWindow.
 */
using System.Windows;
using System.Windows.Controls;

namespace VALRELIO.Workflow.Designer
{
    public class WizardContainer :MyFrmChildWindow
    {
        public virtual void DisplayFrmStep(WizardSetp frmStep)
        { 
        }
        public virtual void Save()
        {
            }

        public WizardContainer()
            : base()
        { 
        }

        public WizardContainer(ViewDilalogParam viewParam)
            : base(viewParam)
        { }
    }
}
