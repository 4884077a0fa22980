/*
 * Dialog that edits the name of an Expression, a Condition, or both. On load the text box takes
 * ExpressionKeyValue's name and then SrcCondition's name, so the condition's name wins when both
 * are set. OK writes the same text back to each one that is set and closes with DialogResult true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgExpressionName : MyDlgChildWindow
    {
        public Expression ExpressionKeyValue { get; set; }

        public Condition SrcCondition { get; set; }

        public DlgExpressionName()
        {
            InitializeComponent();
            MouseRightButtonDown += CloseRightKey;
            Loaded += new RoutedEventHandler(DlgExpressionName_Loaded);
        }

        /// <summary>
        /// Marks right-button presses as handled so they go no further.
        /// </summary>
        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        void DlgExpressionName_Loaded(object sender, RoutedEventArgs e)
        {
            if (ExpressionKeyValue != null)
            {
                this.txtName.Text = string.IsNullOrEmpty(this.ExpressionKeyValue.Name) ? "" : this.ExpressionKeyValue.Name;
            }

            if (SrcCondition != null)
            {
                txtName.Text = string.IsNullOrEmpty(this.SrcCondition.Name) ? "" : this.SrcCondition.Name;
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {            
            if (ExpressionKeyValue != null)
            {
                ExpressionKeyValue.Name = this.txtName.Text;
            }

            if (SrcCondition != null)
            {
                SrcCondition.Name = this.txtName.Text;
            }

            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Releasing Escape closes the dialog with false, like Cancel, and leaves both names
        /// unchanged.
        /// </summary>
        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }        

    }
}
