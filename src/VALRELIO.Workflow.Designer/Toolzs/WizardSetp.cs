/*
 * Base for wizard pages: a UserControl whose empty virtual Save each page overrides to push its
 * edits.
 */
using System.Windows;
using System.Windows.Controls;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 向导页面基类
    /// </summary>
    public class WizardSetp : UserControl
    {
        public virtual void Save()
        {
        }

        public WizardSetp()
            : base()
        {
        }
    }
}
