/*
 * Dialog that edits a tips Expression through the clTipsMode control. SrcTips must be set before
 * the window loads, because the Loaded handler is where it is passed to the control. OK calls
 * clTipsMode.Save and then closes with DialogResult true; Cancel and Escape close with false
 * without saving.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgTipsMode : MyDlgChildWindow
    {
        /// <summary>
        /// Tips信息
        /// </summary>
        public Expression SrcTips { get; set; }

        public DlgTipsMode()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DlgTipsMode_Loaded);
        }

        private void DlgTipsMode_Loaded(object sender, RoutedEventArgs e)
        {
            clTipsMode.SrcTips = SrcTips;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The control writes its edits before the dialog reports success.
            clTipsMode.Save();
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    this.DialogResult = false;
                    break;
            }
        }
    }
}
