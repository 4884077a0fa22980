/*
 * Property page for a StartEvent's Signal text. The box shows signal names, while the event stores
 * signal values. On load, each Value from the process's AllSignal list is replaced with its Name;
 * saving reverses that substitution. DlgSignalDialog gets the text box itself and writes into it.
 * Validation marks txtSignal under the event's object path plus "Signal".
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Designer {
    public partial class TabStartEventSingle : MyTabBasePage {
        public StartEvent TempStartEvent { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }

        public TabStartEventSingle() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ControlStartEventSinglePage_Loaded);
        }
        #region 页面显示

        void ControlStartEventSinglePage_Loaded(object sender, RoutedEventArgs e) {
            InitData();
            ValidaUI();
        }

        private void InitData() {
            string temp = TempStartEvent.Signal;
            if (!string.IsNullOrEmpty(temp)) {
                List<Signal> signalNames = AppStatic.FlowChartObject.process.AllSignal;
                foreach (Signal sl in signalNames) {
                    // This is plain substring replacement in list order. For example, with Name
                    // "Start" and Value "S1", a stored "S1" shows as "Start".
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

        #region 页面初始化数据及保存数据
        public override bool Save() {
            // A null Signal rejects the save and leaves the event untouched; an empty Signal is
            // accepted.
            if (TempStartEvent == null || TempStartEvent.Signal == null) {
                return false;
            }
            string signal = "";
            // An empty box stores an empty string.
            if (!string.IsNullOrEmpty(txtSignal.Text)) {
                List<Signal> signalNames = AppStatic.FlowChartObject.process.AllSignal;
                signal = txtSignal.Text;
                foreach (Signal sl in signalNames) {
                    // Names go back to values, so "Start" is stored as "S1".
                    signal = signal.Replace(sl.Name, sl.Value);
                }
            }
            // Unlike the catch event page, trailing separators are kept as typed.
            TempStartEvent.Signal = signal;
            return true;
        }
        #endregion

        private Dictionary<string, object> GetDicValidaUI() {
            Dictionary<string, object> dic = new Dictionary<string, object>();            
            string objectPath = this.TempStartEvent.ObjectPath + ProcessPath.ProcessPathSeparator + "Signal";
            dic.Add(objectPath, txtSignal);
            return dic;
        }

        private void btnSignal_Click(object sender, RoutedEventArgs e) {
            DlgSignalDialog dialog = new DlgSignalDialog();
            // The dialog writes its result straight into the shared text box, so no callback is
            // needed.
            dialog.txtSignal = txtSignal;
            dialog.Show();
        }
    }
}
