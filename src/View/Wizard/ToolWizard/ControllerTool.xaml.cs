/*
 * Navigation bar for a wizard. It holds the page list and the index of the shown page. Previous
 * and Next each save the current page, move the index, ask FrmWizard to show the new page and
 * refresh the buttons. Finish asks the wizard to save, and Cancel closes it with a false result.
 * The checkbox writes the auto-show guide preference into the wizard's result. Setting Frmlst
 * refreshes the buttons for the current index.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using VALRELIO.Workflow.Process;
namespace VALRELIO.Workflow.Designer
{
    public partial class ControllerTool : UserControl
    {
        /// <summary>
        /// Index into Frmlst of the shown page. It starts at 0 and is changed in this class only by
        /// the Previous and Next handlers.
        /// </summary>
        public int indexFrm = 0;

        public WizardContainer FrmWizard { get; set; }
        private List<WizardSetp> _frmlst;
        public List<WizardSetp> Frmlst
        {
            get
            {
                return _frmlst;
            }
            set
            {
                _frmlst = value;
                // A null or empty list leaves the buttons as they are.
                if (_frmlst != null && _frmlst.Count > 0)
                {
                    this.DisplayOperation(indexFrm);
                }
            }
        }
        public ControllerTool()
        {
            InitializeComponent();
            this.ckWizardSet.IsChecked = AppStatic.AutoShowGuideDialog;
        }

        /// <summary>
        /// Disables all three buttons, then enables some by position. With 2 pages, index 0 enables
        /// only Next, and index 1 enables Previous and Finish. With 3 pages, index 1 enables
        /// Previous and Next. A single page enables only Finish.
        /// </summary>
        private void DisplayOperation(int indexFrm)
        {
            CollapsedAll();
            int count = Frmlst.Count;
            if (count <= 0)
            {
                return;
            }
            else if (indexFrm == 0)
            {
                if (count <= 1)
                {
                    SetBtnEnabled(btnFinish);
                }
                else
                {
                    SetBtnEnabled(btnDown);
                }
            }
            else if (indexFrm < count - 1)
            {

                btnUP.IsEnabled = true;
                SetBtnEnabled(btnDown);
            }
            else
            {
                btnUP.IsEnabled = true;
                SetBtnEnabled(btnFinish);
            }
            // Finish and Next share one place on screen: whichever is enabled is made visible and
            // gets focus.
            if (btnFinish.IsEnabled)
            {
                btnFinish.Visibility = System.Windows.Visibility.Visible;
                btnDown.Visibility = System.Windows.Visibility.Collapsed;
                btnFinish.Focus();
            }
            else
            {
                btnFinish.Visibility = System.Windows.Visibility.Collapsed;
                btnDown.Visibility = System.Windows.Visibility.Visible;
                btnDown.Focus(); ;
            }

        }


        /// <summary>
        /// An enabled button gets a dark gray border; CollapsedAll resets all three buttons to
        /// disabled with a gray border.
        /// </summary>
        private void SetBtnEnabled(Button btn)
        {
            btn.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.DarkGray);
            btn.IsEnabled = true;
        }

        private void CollapsedAll()
        {
            btnDown.IsEnabled = false;
            btnDown.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
            btnUP.IsEnabled = false;
            btnUP.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
            btnFinish.IsEnabled = false;
            btnFinish.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
        }

        private void btnUP_Click(object sender, RoutedEventArgs e)
        {
            // The page being left is saved first, so its edits reach the node before the next page
            // shows. The index is not range-checked here, since DisplayOperation disables Previous
            // at index 0.
            this.SaveCurrentPage();
            indexFrm--;
            WizardSetp frmStep = Frmlst[indexFrm];
            FrmWizard.DisplayFrmStep(frmStep);
            DisplayOperation(indexFrm);
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            this.SaveCurrentPage();
            // Next is disabled on the last page, which keeps this index within Frmlst.
            indexFrm++;
            WizardSetp frmStep = Frmlst[indexFrm];
            FrmWizard.DisplayFrmStep(frmStep);
            DisplayOperation(indexFrm);
        }
        /// <summary>
        /// Saves the page at indexFrm. Both wizards' Save methods call this before committing.
        /// </summary>
        public void SaveCurrentPage()
        {
            WizardSetp currentFrmStep = Frmlst[indexFrm];
            if (currentFrmStep != null)
            {
                currentFrmStep.Save();
            }
        }

        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            // Does not set DialogResult itself.
            this.FrmWizard.Save();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.FrmWizard.DialogResult = false;
        }

        private void ckWizardSet_Click(object sender, RoutedEventArgs e)
        {
            // The box starts from AppStatic.AutoShowGuideDialog. Changes go only to
            // FrmWizard.Result, not back to AppStatic.
            if (this.ckWizardSet.IsChecked.Value)
            {
                this.FrmWizard.Result.AutoShowGuideDialog = true;
            }
            else
            {
                this.FrmWizard.Result.AutoShowGuideDialog = false;
            }
        }
    }
}
