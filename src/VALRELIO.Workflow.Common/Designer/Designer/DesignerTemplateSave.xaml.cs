/*
 * Shows a dialog that asks for a template name and returns it to the caller through callbacks. The
 * caller sets AfterArg, AfterDone and AfterCancel, and may call SetText, before showing the
 * dialog. OK with a non-empty name calls AfterDone(name, AfterArg) and closes the dialog. Cancel
 * calls AfterCancel(AfterArg) and closes it. Enter and Escape take the same two paths.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Chart;
namespace VALRELIO.Workflow.Designer
{
    public partial class DesignerTemplateSave : ChildWindow
    {

        public object AfterArg { get; set; }

        public Action<string,object> AfterDone
        {
            get;
            set;
        }
        public Action<object> AfterCancel
        {
            get;
            set;
        }
        public DesignerTemplateSave()
        {
            InitializeComponent();
            TextBoxMenu.SetSilverlightNoMenu(this);
        }
        /// <summary>
        /// strText must not be null because its Length is read. The caret is placed after the
        /// prefilled text so typing extends it.
        /// </summary>
        public void SetText(string strText)
        {
            this.txtName.Text= strText;
            this.txtName.SelectionStart = strText.Length ;
        }
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Only an exactly empty string is rejected. A name made only of spaces passes and goes
            // to AfterDone.
            if (txtName.Text == "")
            {
                MessageBoxWindow mbw = new MessageBoxWindow("警告信息", "模板名不能为空！", MessageBoxButtons.OK, MessageBoxIcon.Warning, false, null, 0d, 0d);
                mbw.OnMessageBoxClosed += new MessageBoxWindow.MessageBoxClosedDelegate(Warning_After);
                mbw.Show();
                ChildWindowOverlay.HideChildWindowOverlay(this, mbw);
                return;
            }
            if (AfterDone != null)
            {
                // AfterArg is passed back unchanged, so the caller gets back whatever context it
                // attached before showing the dialog.
                AfterDone(txtName.Text, AfterArg);
            }

            this.Close();
        }

        /// <summary>
        /// When the warning box closes, focus returns to the name box so the user can enter a name
        /// at once.
        /// </summary>
        void Warning_After(MessageBoxResult result,object[] objs, string message)
        {
            this.txtName.Focus();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if(AfterCancel!=null)
            {
                AfterCancel(AfterArg);
            }
            this.Close();
        }
        private void DialogWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Both handlers ignore their arguments, so null sender and event args are enough here.
            if (e.Key == Key.Enter)
            {
                OKButton_Click(null, null);
            }
            if (e.Key == Key.Escape)
            {
                CancelButton_Click(null, null);
            }
        }
    }
}
