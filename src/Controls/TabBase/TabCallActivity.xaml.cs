/*
 * Property page for a CallActivity that leaves display, validation marking and saving to the
 * embedded controlUnit. On load, the node and validation results are handed to controlUnit before
 * it is asked to validate, and Save returns whatever controlUnit.Save returns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer {
    public partial class TabCallActivity : MyTabBasePage {
        public CallActivity Unit { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }

        public TabCallActivity() {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(ControlCallActivityBase_Loaded);
        }
        #region 页面显示

        void ControlCallActivityBase_Loaded(object sender, RoutedEventArgs e) {            
            InitData();
            ValidaUI();
        }

        private void InitData() {
            // Without a node, controlUnit receives nothing. ValidaUI still runs afterwards if
            // results exist.
            if (Unit == null) {
                return;
            }          
            controlUnit.ReceiveNode = Unit;
            controlUnit.ErrorsResults = ErrorsResults;
        }

        public void ValidaUI() {
            // No results were supplied, so there is nothing to mark.
            if (ErrorsResults == null || ErrorsResults.Results == null) {
                return;
            }
            controlUnit.ValidaUI();
        }
        #endregion

        #region 页面初始化数据及保存数据
        public override bool Save() {
            return controlUnit.Save();
        }
        #endregion
    }
}
