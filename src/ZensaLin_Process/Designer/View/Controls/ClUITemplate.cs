/*
 * Shows and edits the UI template chosen for a UI object: a text box displays the template name,
 * and a button opens a DlgUITemplateSet dialog seeded with the current template name and value.
 * When the dialog reports OK, the handler writes a name and value back into ReceiveUI.Template and
 * refreshes the text box. Assigning ReceiveUI refreshes the display, so it must be set before the
 * button is used.
 */
namespace VALRELIO.Workflow.Designer
{
    using VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject;
    using VALRELIO.Workflow.Process.Common;
    using VALRELIO.Workflow.Process.Validators;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class ClUITemplate : UserControl
    {
        /// <summary>
        /// Created on each button click and kept in a field so the OK handler reads the same object
        /// that was handed to the dialog.
        /// </summary>
        private VALRELIO.Workflow.Process.Common.Condition conditon;
        private UI _receiveUI;

        public ProcessValidationResults ErrorsResults { get; set; }

        public UI ReceiveUI
        {
            get { return this._receiveUI; }
            set
            {
                this._receiveUI = value;
                if (this._receiveUI != null)
                {
                    this.InitData();
                }
                else
                {
                    this.txtUIMb.Text = "";
                }
            }
        }

        public string UITemplateType { get; set; }

        public ClUITemplate()
        {
            this.InitializeComponent();
        }

        private void btnUIMb_Click(object sender, RoutedEventArgs e)
        {
            this.conditon = new VALRELIO.Workflow.Process.Common.Condition("true");
            this.conditon.Name = this.ReceiveUI.Template.Name;
            this.conditon.Value = this.ReceiveUI.Template.Value;
            DlgUITemplateSet set = new DlgUITemplateSet();
            set.UITemplateType = this.UITemplateType;
            set.Conditon = this.conditon;
            set.OkClicked += new DlgUITemplateSet.OkClickedDelegate(this.dlgTemplate_OkClicked);
            set.Show();
        }

        /// <summary>
        /// Three cases: a non-empty Value on the kept condition takes priority; otherwise a
        /// returned model supplies the name and a processed content; with neither, the text box is
        /// emptied and the template name and value become null.
        /// </summary>
        private void dlgTemplate_OkClicked(TemplateResult model)
        {
            if (!string.IsNullOrEmpty(this.conditon.Value))
            {
                this.ReceiveUI.Template.Name = this.conditon.Name;
                this.ReceiveUI.Template.Value = this.conditon.Value;
                this.txtUIMb.Text = this.conditon.Name;
            }
            else if (model != null)
            {
                this.txtUIMb.Text = model.Name;
                this.ReceiveUI.Template.Name = model.Name;
                string content = model.Content;
                // Strips single quotes from both ends, so 'abc' becomes abc, before the two
                // DealWithUrl passes run in this order.
                content = content.TrimEnd(new char[] { '\'' });
                content = content.TrimStart(new char[] { '\'' });
                content = DealWithUrl.SpellUrlData(content);
                content = DealWithUrl.SpellUrlByRules(content);
                this.ReceiveUI.Template.Value = content;
            }
            else
            {
                this.txtUIMb.Text = "";
                this.ReceiveUI.Template.Name = null;
                this.ReceiveUI.Template.Value = null;
            }
        }

        private void InitData()
        {
            this.txtUIMb.Text = string.IsNullOrEmpty(this.ReceiveUI.Template.Name) ? "" : this.ReceiveUI.Template.Name;
        }
    }
}
