/*
 * Edits a CallActivity's called process and its data expression. On load it shows the Data name.
 * If CalledElement has a value, it asks AppStaticWebRequest for the process name by that value and
 * uses the stored name when nothing comes back. The call-activity button opens DlgCallActivitySet
 * on a Condition copy of CalledElement. Its callback writes the chosen process back into SrcUnit.
 * ValidaUI links the CalledElement validation path to the call-activity text box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.UnitTreeView;
using VALRELIO.Workflow.Process.Validators;
namespace VALRELIO.Workflow.Designer
{

    public partial class TabCallElement : MyTabBasePage
    {
        /// <summary>
        /// Shared between btnCallActivity_Click and dialog_DoThing. The dialog receives this
        /// object, and the callback reads it afterwards.
        /// </summary>
        private Condition condition;
       
        public CallActivity SrcUnit { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }
        public TabCallElement()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ControlCallElementPage_Loaded);
        }

        void ControlCallElementPage_Loaded(object sender, RoutedEventArgs e)
        {
            InitData();
            ValidaUI();
        }

        private void InitData()
        {
            if (SrcUnit==null)
            {
                return;
            }
            // Assumes SrcUnit.Data is not null.
            txtData.Text = string.IsNullOrEmpty(SrcUnit.Data.Name) ? "" : SrcUnit.Data.Name;
            if (!string.IsNullOrEmpty(SrcUnit.CalledElement.Value))
            {
                AppStaticWebRequest request = new AppStaticWebRequest();

                request.GetProcessNameById(ProcessNameById, 0, SrcUnit.CalledElement.Value);
            }

        }

        public void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }

            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
        }

        private void ProcessNameById(string result)
        {
            if (!string.IsNullOrEmpty(result))
            {
                this.txtCallActivity.Text = result;
            }
            else
            {
                // An empty lookup result falls back to the name stored on the element.
                this.txtCallActivity.Text = SrcUnit.CalledElement.Name;
            }
        }

        private void btnCallActivity_Click(object sender, RoutedEventArgs e)
        {
            // The value and name passed to the constructor are replaced at once by the current
            // CalledElement's value and name.
            condition = new Condition("true");

            condition.Value = SrcUnit.CalledElement.Value;
            condition.Name = SrcUnit.CalledElement.Name;

            DlgCallActivitySet dialog = new DlgCallActivitySet();

            dialog.SrcConditon = condition;

            dialog.DoThing += new DlgCallActivitySet.DoThingCallBack(dialog_DoThing);

            dialog.Show();
        }

        void dialog_DoThing(ProcessEntity result)
        {
            // A non-empty Value on the shared condition takes precedence, and result is then
            // ignored.
            if (!string.IsNullOrEmpty(condition.Value))
            {
                this.txtCallActivity.Text = condition.Name;
                SrcUnit.CalledElement.Name = condition.Name;
                SrcUnit.CalledElement.Value = condition.Value;
                return;
            }
            // A null result with no condition value clears the called element entirely.
            if (result == null)
            {
                this.txtCallActivity.Text = "";
                SrcUnit.CalledElement.Name = "";
                SrcUnit.CalledElement.Value = "";

                return;
            }
            this.txtCallActivity.Text = result.ProcessName == null ? "" : result.ProcessName;

            SrcUnit.CalledElement.Name = result.ProcessName;
            if (string.IsNullOrEmpty(result.ProcessCode))
            {
                SrcUnit.CalledElement.Value = "";
            }
            else
            {
                // The code is stored as a quoted literal. For example, ProcessCode ABC is saved as
                // 'ABC'.
                string value = "'" + result.ProcessCode + "'";

                SrcUnit.CalledElement.Value = value;
            }
        }

        private Dictionary<string, Object> GetDicValidaUI()
        {
            // With no unit there is no dictionary to validate against, so null is returned.
            if (SrcUnit==null)
            {
                return null;
            }
            Dictionary<string, Object> dicValidaUI = new Dictionary<string, object>();

            // The key is the unit's ObjectPath, then ProcessPath.ProcessPathSeparator, then
            // "CalledElement". It pairs that validation path with the text box that shows the
            // error.
            string key = SrcUnit.ObjectPath + ProcessPath.ProcessPathSeparator + "CalledElement";

            dicValidaUI.Add(key,this.txtCallActivity);

            return dicValidaUI;
        }

        private void btnData_Click(object sender, RoutedEventArgs e)
        {
            if (SrcUnit==null)
            {
                return;
            }
            DlgExpressionDialog dlgParamIteratorExpression = new DlgExpressionDialog();

            dlgParamIteratorExpression.IsBtnName = true;
            // The dialog edits SrcUnit.Data directly. The callback only refreshes the displayed
            // name.
            dlgParamIteratorExpression.ExpressionKeyValue = SrcUnit.Data;
            dlgParamIteratorExpression.DoBackExpression += new MyExpressChildWindow.DoThingCallBack(dlg_DoBackExpression);

            dlgParamIteratorExpression.Show();
        }

        void dlg_DoBackExpression(Expression expression)
        {
            // A null expression leaves the displayed name unchanged.
            if (expression != null)
            {
                this.txtData.Text = expression.Name == null ? "" : expression.Name;                
            }
        }
    }
}
