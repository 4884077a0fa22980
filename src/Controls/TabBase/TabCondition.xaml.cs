/*
 * Property page for a Condition. It shows the condition's Name in txtCondition and opens a
 * DlgEasyExpress dialog to edit it. The dialog gets the Condition object itself and reports back
 * through DoBackCondition, whose handler only refreshes the text box. For validation, txtCondition
 * is keyed by the condition's object path plus the separator and "Value", and that map goes to
 * ValidationTool with ErrorsResults.
 */
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using System.Collections.Generic;

namespace VALRELIO.Workflow.Designer {
    public partial class TabCondition : MyTabBasePage {
        private Condition _condition;
        public Condition Condition {
            get { return _condition; }
            set { _condition = value; }
        }
        public ProcessValidationResults ErrorsResults { get; set; }

        public TabCondition() {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(ControlConditionPage_Loaded);
        }

        void ControlConditionPage_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            InitData();
            ValidaUI();
        }

        private void ValidaUI() {
            if (ErrorsResults == null || ErrorsResults.Results == null) {
                return;
            }
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
        }

        #region 页面初始化显示数据
        private void InitData() {
            // A null or empty name shows as an empty box.
            txtCondition.Text = string.IsNullOrEmpty(Condition.Name) ? "" : Condition.Name;
        }
        #endregion

        #region 按钮事件

        private void btnCondition_Click(object sender, RoutedEventArgs e) {
            if (Condition == null) {
                return;
            }
            DlgEasyExpress dialg = new DlgEasyExpress();
            // Show returns at once, so the box changes later only through this callback; it must
            // be wired before Show.
            dialg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
            dialg.SrcCondition = Condition;
            dialg.Show();
        }

        /// <summary>
        /// 回写数据
        /// </summary>
        /// <param name="condition"></param>
        void dialg_DoBackCondition(Condition condition) {
            // Only the display is refreshed; the page writes nothing to its own Condition here.
            this.txtCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }
        #endregion

        private Dictionary<string, object> GetDicValidaUI() {
            if (Condition == null) {
                // Without a condition, no controls are offered for marking.
                return null;
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // The key is the condition's path joined by the process path separator to "Value".
            string objectPath = Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dic.Add(objectPath, txtCondition);
            return dic;
        }
    }
}
