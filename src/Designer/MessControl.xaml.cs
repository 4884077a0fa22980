/*
 * A user control that lists validation results in a data grid. It refreshes the grid only when a
 * different results object is assigned, and shows the result count in a column header. It marks
 * mouse-button, key and wheel events as handled so they don't bubble on to the elements hosting
 * it, and it releases mouse capture on every move.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class MessControl : UserControl
    {
        private ProcessValidationResults _validationResults;
        private Boolean _showKeyCol;

        public ProcessValidationResults ValidationResults
        {
            get { return _validationResults; }
            set
            {
                // Assigning the same instance again skips the grid refresh.
                if (Equals(_validationResults, value))
                    return;
                _validationResults = value;
                SetShowMess();
            }
        }

        public Boolean ShowKeyCol
        {
            get { return _showKeyCol; }
            set { _showKeyCol = value; }
        }

        public MessControl()
        {
            InitializeComponent();
            // ShowKeyCol is read only here, so assigning it after construction doesn't change the
            // key column's visibility.
            if (ShowKeyCol)
            {
                this.dataGrid.Columns[1].Visibility = System.Windows.Visibility.Visible;//key
            }
            TextBoxMenu.SetSilverlightNoMenu(this);
            MouseLeftButtonDown += OnMouseButtonDown;
            // Press and release of both mouse buttons share one handler that only marks the event
            // handled.
            MouseLeftButtonUp += OnMouseButtonDown;
            MouseMove += OnMouseMove;
            KeyDown += OnKeyDown;
            KeyUp += OnKeyDown;
            MouseWheel += OnMouseWheel;
            MouseRightButtonDown += OnMouseButtonDown;
            MouseRightButtonUp += OnMouseButtonDown;
        }

        private void SetShowMess()
        {
           // Column 2's header carries the count, e.g. three results give "对象(3条)".
           this.dataGrid.Columns[2].Header = "对象(" + ValidationResults.Count + "条)";
           this.dataGrid.ItemsSource =  ValidationResults.Results;
        }

        private void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            var f = (sender as FrameworkElement);
            // Releases any mouse capture this control holds on every move.
            f.ReleaseMouseCapture();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }
    }
}
