/*
 * Property page for a Script. The script text lives in the rich text box txtScript, and
 * back-written properties are handed to controlBackWriteProperty. Every read and write of the text
 * goes through the box's Selection, which is why SelectAll precedes each full read. The expression
 * dialog is seeded with the current text, and its result replaces the whole content. Validation
 * marks txtScript under the script's object path plus "ScriptString".
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer {
    public partial class TabScript : MyTabBasePage {
        public VALRELIO.Workflow.Process.Common.Script TempScript { get; set; }
        public VALRELIO.Workflow.Process.Node CurrentNode { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }

        public TabScript() {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(ControlScriptPage_Loaded);
        }
        #region 页面显示

        void ControlScriptPage_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            Initdata();
            ValidaUI();
        }

        private void Initdata() {
            // At load the selection is empty, so assigning its text inserts the script as the
            // box's content; a null script shows as empty.
            txtScript.Selection.Text = TempScript.ScriptString == null ? "" : TempScript.ScriptString;
            controlBackWriteProperty.ErrorsResults = ErrorsResults;
            controlBackWriteProperty.CurrentNode = CurrentNode;
            // The property control works directly on the script's own Properties list, with the
            // current node and the validation results.
            controlBackWriteProperty.ReceivePropertyLst = TempScript.Properties;
        }
        public void ValidaUI() {
            if (ErrorsResults == null || ErrorsResults.Results == null) {
                return;
            }
            ValidationTool.ValidaEelement(this.ErrorsResults, GetDicValidaUI());
        }

        #endregion


        #region 构建表达式
        private void btnScript_Click(object sender, RoutedEventArgs e) {
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            // With everything selected, Selection.Text is the full script. The selection then
            // stays in place, so the dialog's returned value replaces all of it in the callback.
            txtScript.SelectAll();
            dialog.ExpressValue = txtScript.Selection.Text;
            dialog.DoBackValue += new DlgExpressionDialog.DoThingCallBack(dialog_DoBackValue);
            dialog.Show();
        }

        void dialog_DoBackValue(string value) {
            // This replaces whatever is selected, which after the click is the entire script.
            txtScript.Selection.Text = value;
        }

        #endregion

        private Dictionary<string, object> GetDicValidaUI() {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            string objectPath = TempScript.ObjectPath + ProcessPath.ProcessPathSeparator + "ScriptString";
            dic.Add(objectPath, txtScript);
            return dic;
        }


        #region 页面初始化数据及保存数据
        public override bool Save() {
            // Without a script there is nothing to write to, so the save fails.
            if (TempScript == null) {
                return false;
            }
            // Without SelectAll, only the current selection would be read and stored.
            txtScript.SelectAll();
            TempScript.ScriptString = txtScript.Selection.Text;
            return true;
        }
        #endregion
    }
}
