/*
 * Template name plus parameter list, the shape stored as a template's Args JSON.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace VALRELIO.Workflow.Designer
{
    public class Template
    {
        public string Name { get; set; }

        public ObservableCollection<TemplateParam> Parameters = new ObservableCollection<TemplateParam>();
    }
}
