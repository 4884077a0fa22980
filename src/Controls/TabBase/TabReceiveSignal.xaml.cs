/*
 * Property page for a CatchEvent's Signal text. The stored text holds signal values, while the box
 * shows signal names. On load, each Value in the process's AllSignal list is replaced by its Name;
 * saving does the reverse. DlgSignalDialog receives the text box itself and writes into it
 * directly. Validation marks txtSignal under the event's object path plus "Signal".
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer {
    public partial class TabReceiveSignal : MyTabBasePage {
        public CatchEvent TempUnit { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }

        public TabReceiveSignal() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ControlReceiveSignal_Loaded);
        }

       
        #region 页面显示

        void ControlReceiveSignal_Loaded(object sender, RoutedEventArgs e) {
            InitData();
            ValidaUI();
        }

        private void InitData() {
            string temp = this.TempUnit.Signal;
            if (!string.IsNullOrEmpty(temp)) {
                List<Signal> signalNames = AppStatic.FlowChartObject.process.AllSignal;
                foreach (Signal sl in signalNames) {
                    // This is plain substring replacement in list order. For example, with a
                    // signal named "Start" whose Value is "S1", a stored "S1;S2" shows as
                    // "Start;S2" when S2 has no entry.
                    temp = temp.Replace(sl.Value, sl.Name);
                }
            }
            txtSignal.Text = temp;
        }
        public void ValidaUI() {
            if (ErrorsResults == null || ErrorsResults.Results == null) {
                return;
            }
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
        }

        #endregion

        #region 按钮事件

        private void btnSignal_Click(object sender, RoutedEventArgs e) {
            DlgSignalDialog dialog = new DlgSignalDialog();
            // The dialog holds the text box, so its result lands in txtSignal without a callback.
            dialog.txtSignal = txtSignal;
            dialog.Show();
        }

        #endregion

        private Dictionary<string, object> GetDicValidaUI() {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            string objectPath = this.TempUnit.ObjectPath + ProcessPath.ProcessPathSeparator + "Signal";
            dic.Add(objectPath, txtSignal);
            return dic;
        }


        #region 页面初始化数据及保存数据
        public override bool Save() {
            // A null Signal on the node rejects the save and leaves the node untouched; an empty
            // Signal is allowed.
            if (this.TempUnit == null || this.TempUnit.Signal == null) {
                return false;
            }
            string signal = "";
            // An empty box is stored as an empty string.
            if (!string.IsNullOrEmpty(txtSignal.Text)) {
                List<Signal> signalNames = AppStatic.FlowChartObject.process.AllSignal;
                signal = txtSignal.Text;
                foreach (Signal sl in signalNames) {
                    // Names map back to values, so "Start;S2" is stored as "S1;S2".
                    signal = signal.Replace(sl.Name, sl.Value);
                }
            }
            // Removes trailing ASCII semicolons, then trailing full-width ones; for example,
            // "S1;S2;" becomes "S1;S2".
            this.TempUnit.Signal = signal.TrimEnd(';').TrimEnd('；');
            return true;
        }
        #endregion

    }
}
