/*
 * Editor for one Service's target and call: txtUrl holds ServiceMame, txtOperation holds
 * MethodName, a grid lists Parameters and a child control handles Properties. Assigning a non-null
 * SrcService runs InitData, which fills the controls and validates them. CurrentNode and
 * ErrorsResults must therefore be set first so the child control and validation see them.
 * Parameters are edited directly in SrcService's list as rows are added, removed or changed, while
 * Save copies only the two text boxes back. TabService also uses this control for DLL services,
 * with relabelled captions.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClExternService : UserControl
    {
        /// <summary>
        /// Whether the parameter panel is shown; btnDisplayParam_Click flips it and the panel's
        /// visibility together.
        /// </summary>
        private bool isDispalyParm = false;
        public Service SrcService
        {
            get { return _srcService; }
            set
            {
                _srcService = value;
                if (_srcService != null)
                {
                    InitData();
                }
            }
        }
        public VALRELIO.Workflow.Process.Node CurrentNode { get; set; }

        private Service _srcService;
        public string ServerType { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }

        public ClExternService()
        {
            InitializeComponent();
        }

        private void InitData()
        {
            this.txtUrl.Text = SrcService.ServiceMame == null ? "" : SrcService.ServiceMame;
            this.txtOperation.Text = SrcService.MethodName == null ? "" : SrcService.MethodName;
            // Setting null first makes the grid drop and rebuild its rows even though the same
            // list is assigned again; the same pattern recurs after every parameter change below.
            this.gdOperationParm.ItemsSource = null;
            this.gdOperationParm.ItemsSource = SrcService.Parameters;
            this.controlBackWriteProperty.ErrorsResults = this.ErrorsResults;
            this.controlBackWriteProperty.CurrentNode = CurrentNode;
            this.controlBackWriteProperty.ReceivePropertyLst = SrcService.Properties;
            this.ValidaUI();
        }

        /// <summary>
        /// 验证UI
        /// </summary>
        public void ValidaUI()
        {
            // Without results there is nothing to mark, so validation is skipped.
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }

            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
        }

        public bool Save()
        {
            // With no service nothing is written, and false tells the caller the save did not
            // happen.
            if (SrcService == null)
                return false;

            // Only the name and the method are copied here; parameter edits are already in
            // SrcService.Parameters.
            SrcService.ServiceMame = this.txtUrl.Text;
            SrcService.MethodName = this.txtOperation.Text;
            return true;
        }

        private void btnDisplayParam_Click(object sender, RoutedEventArgs e)
        {
            if (isDispalyParm == true)
            {
                isDispalyParm = false;
                this.gridParam.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                isDispalyParm = true;
                this.gridParam.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 修改表达式内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModifyContent_Click(object sender, RoutedEventArgs e)
        {
            ServiceParameter operParm = gdOperationParm.SelectedItem as ServiceParameter;
            if (operParm == null)
                return;
            // The dialog opens on the selected parameter's value; the edited text arrives later
            // through dialog_DoBackValue.
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            dialog.DoBackValue += new DlgExpressionDialog.DoThingCallBack(dialog_DoBackValue);
            dialog.ExpressValue = operParm.Value;
            dialog.Show();

        }

        void dialog_DoBackValue(string value)
        {
            // Writes to whichever row is selected when the dialog reports back, then rebinds and
            // reselects it so the new value appears and the selection survives the rebind.
            ServiceParameter sParm = gdOperationParm.SelectedItem as ServiceParameter;
            sParm.Value = value;
            this.gdOperationParm.ItemsSource = null;
            this.gdOperationParm.ItemsSource = SrcService.Parameters;
            this.gdOperationParm.SelectedItem = sParm;
        }


        private void btnAddOperationParm_Click(object sender, RoutedEventArgs e)
        {
            // The new parameter goes straight into SrcService.Parameters and is selected after the
            // rebind, so it is ready to edit.
            ServiceParameter sDest = new ServiceParameter();
            this.SrcService.Parameters.Add(sDest);
            this.gdOperationParm.ItemsSource = null;
            this.gdOperationParm.ItemsSource = SrcService.Parameters;
            this.gdOperationParm.SelectedItem = sDest;
        }

        private void btnDelOperationParm_Click(object sender, RoutedEventArgs e)
        {
            ServiceParameter sDest = gdOperationParm.SelectedItem as ServiceParameter;
            this.SrcService.Parameters.Remove(sDest);
            this.gdOperationParm.ItemsSource = null;
            this.gdOperationParm.ItemsSource = SrcService.Parameters;

        }

        private void gdOperationParm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is enabled only while a row is selected.
            this.btnDelOperationParm.IsEnabled = this.gdOperationParm.SelectedItems.Count > 0;
        }

        /// <summary>
        /// 获取UI元素字典
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetDicValidaUI()
        {
            // Each key is the service's ObjectPath, then ProcessPath.ProcessPathSeparator, then
            // the property name, mapped to the text box that edits that property; ValidaUI passes
            // this map with ErrorsResults to ValidationTool.ValidaEelement.
            Dictionary<string, object> dicValidaUI = new Dictionary<string, object>();
            //服务名称的验证
            string keyFmt = this.SrcService.ObjectPath + ProcessPath.ProcessPathSeparator;
            string key = keyFmt + "ServiceMame";
            dicValidaUI.Add(key, this.txtUrl);
            //方法名称的验证
            key = keyFmt + "MethodName";
            dicValidaUI.Add(key, this.txtOperation);
            return dicValidaUI;
        }
    }
}
