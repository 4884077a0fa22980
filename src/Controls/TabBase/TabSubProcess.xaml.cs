/*
 * Property page for a SubProcess. On load it passes the node and validation results to
 * controlUnit, which shows the basic data, marks errors and saves; Save returns what
 * controlUnit.Save returns.
 */
using System;
using System.Windows.Controls;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Activities;

namespace VALRELIO.Workflow.Designer {
    public partial class TabSubProcess : MyTabBasePage {
        public SubProcess TempSubProcess { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }

        public TabSubProcess() {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(ControlSubProcessBase_Loaded);
        }

        #region 页面显示

        void ControlSubProcessBase_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            InitData();
            ValidaUI();
        }

        private void ValidaUI() {
            // Without results, no error marks are drawn.
            if (ErrorsResults==null||ErrorsResults.Results == null) {
                return;
            }
            controlUnit.ValidaUI();
        }

        private void InitData() {
            // controlUnit needs both values before ValidaUI runs on load.
            controlUnit.ReceiveNode = this.TempSubProcess;
            controlUnit.ErrorsResults = this.ErrorsResults;
        }
        #endregion

        #region 页面初始化数据及保存数据
        public override bool Save() {
            Boolean flag = true;
            //基本信息
            if (!controlUnit.Save()) {
                // A failed basic save returns false to the caller.
                flag = false;
                return flag;
            }
            return flag;
        }
        #endregion
    }
}
