/*
 * Base for dialogs that keep CurrentWinInfo.CurrentParentWindow pointing at the innermost open
 * dialog. On Loaded, each window remembers the previous parent, makes itself the parent and, when
 * a unit window exists, calls HideChildWindowOverlay. On Closed it calls RecoverChildWindowOverlay
 * and restores the remembered parent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Chart;

namespace VALRELIO.Workflow.Designer
{
    public class MyDlgChildWindow : ChildWindow
    {
        /// <summary>
        /// Parent saved on load and put back on close; this gives the right value only when nested
        /// dialogs close in the reverse order of opening.
        /// </summary>
        private ChildWindow LastParentWindow;

        public MyDlgChildWindow()
        {
            this.Loaded += MyDlgChildWindow_Loaded;
            this.Closed += MyDlgChildWindow_Closed;
        }

        void MyDlgChildWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (CurrentWinInfo.CurrentUnitWindow != null)
            {
                ChildWindowOverlay.HideChildWindowOverlay((CurrentWinInfo.CurrentParentWindow != null) ? CurrentWinInfo.CurrentParentWindow : (CurrentWinInfo.CurrentUnitWindow as ChildWindow), this);
            }
            LastParentWindow = CurrentWinInfo.CurrentParentWindow;
            CurrentWinInfo.CurrentParentWindow = this;
        }

        void MyDlgChildWindow_Closed(object sender, EventArgs e)
        {
            ChildWindowOverlay.RecoverChildWindowOverlay(this);
            CurrentWinInfo.CurrentParentWindow = LastParentWindow;
        }
    }
}
