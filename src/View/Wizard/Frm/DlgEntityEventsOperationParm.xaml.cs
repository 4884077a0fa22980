/*
 * Dialog that edits one operation parameter in a grid. On load it adds a row with a fixed key
 * whose value comes from SrcOperation.Data, and OK copies that row's value back. The value can be
 * edited through an expression dialog that is given treeNodeLst in entity-event mode. Its callback
 * updates the selected row and rebinds the grid. OK, Cancel and Escape close the dialog by setting
 * DialogResult.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

using VALRELIO.Workflow.Process.Operations;
using System.Windows.Controls.Data;
using System.ComponentModel;
namespace VALRELIO.Workflow.Designer
{
    public partial class DlgEntityEventsOperationParm : MyDlgChildWindow
    {
        public ProcessOperation SrcOperation { get; set; }
        public List<TreeNode> treeNodeLst { get; set; }


        /// <summary>
        /// Backing list for the grid; the load handler fills it and OK reads its first row.
        /// </summary>
        private ObservableCollection<OperationParameters> lstOperationParameters = new ObservableCollection<OperationParameters>();

        public DlgEntityEventsOperationParm()
        {
            InitializeComponent();
            this.MouseRightButtonDown += new MouseButtonEventHandler(
               CloseRightKey);
            this.Loaded += new RoutedEventHandler(DlgEntityEventsOperationParm_Loaded);
        }
        /// <summary>
        /// Marks right-clicks handled so no later handler acts on them.
        /// </summary>
        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Each time Loaded fires, another row is appended. With no SrcOperation the row's value
        /// stays null.
        /// </summary>
        private void DlgEntityEventsOperationParm_Loaded(object sender, RoutedEventArgs e)
        {
            OperationParameters parameter1 = new OperationParameters();
            parameter1.Key = "单号:";
            if (this.SrcOperation != null)
            {
                parameter1.ValueData = this.SrcOperation.Data;
            }
            lstOperationParameters.Add(parameter1);

            // Clearing ItemsSource first makes the grid rebind to the same collection.
            dgParameters.ItemsSource = null;
            dgParameters.ItemsSource = lstOperationParameters;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the first row is written back. The cast expects ItemsSource to still hold the
            // collection bound in the load handler.
            OperationParameters parameter1 = (dgParameters.ItemsSource as ObservableCollection<OperationParameters>).FirstOrDefault();
            if (parameter1 != null && SrcOperation != null)
            {
                SrcOperation.Data = parameter1.ValueData;
            }
            // DialogResult becomes true even when no value was copied.
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }

        private void btnModifyValueData_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no row is selected.
            OperationParameters parameter1 = dgParameters.SelectedItem as OperationParameters;
            if (parameter1 == null)
            {
                return;
            }
            DlgExpressionDialog dlgExpression = new DlgExpressionDialog();
            dlgExpression.SrctreeNodeEntityEventsLst = treeNodeLst;
            dlgExpression.IsEntityEvent = true;
            // The edited value comes back through dialog_DoBackValue, which reads the grid's
            // selection at that moment, not the row captured here.
            dlgExpression.DoBackValue += new DlgExpressionDialog.DoThingCallBack(dialog_DoBackValue);
            dlgExpression.ExpressValue = parameter1.ValueData;
            dlgExpression.Show();
        }
        private void dialog_DoBackValue(string value)
        {
            OperationParameters result = dgParameters.SelectedItem as OperationParameters;
            result.ValueData = value;
            // Rebinding makes the grid show the new value, because OperationParameters raises no
            // change notification. The selection is then restored.
            dgParameters.ItemsSource = null;
            dgParameters.ItemsSource = lstOperationParameters;
            dgParameters.SelectedItem = result;
        }
    }

    /// <summary>
    /// Plain key/value row shown in the parameter grid; it does not notify on property changes.
    /// </summary>
    public class OperationParameters
    {
        public string Key { get; set; }
        public string ValueData { get; set; }
    }
}
