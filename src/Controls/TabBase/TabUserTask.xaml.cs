/*
 * Property page for a UserTask. On load it hands the task and validation results to controlUnit,
 * which displays the basic data, marks errors and saves; Save returns controlUnit.Save's result.
 */
using System;
using System.Windows.Controls;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer {
    public partial class TabUserTask : MyTabBasePage {
        public UserTask Unit { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }

        public TabUserTask() {
            InitializeComponent();
            this.Loaded +=new System.Windows.RoutedEventHandler(ControlUserTaskBase_Loaded);
        }
        #region 页面显示

        void ControlUserTaskBase_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            controlUnit.ReceiveNode = Unit;
            // Both values must be set before ValidaUI runs just below.
            controlUnit.ErrorsResults = ErrorsResults;
            ValidaUI();
        }

        public void ValidaUI() {
            // Nothing to mark without results.
            if (ErrorsResults == null || ErrorsResults.Results == null) {
                return;
            }
            controlUnit.ValidaUI();
        }
        #endregion

        #region 页面初始化数据及保存数据

        public override bool Save() {
            Boolean flag = true;
            if (!controlUnit.Save()) {
                // A failed basic save returns false.
                flag = false;
                return flag;
            }
            return flag;
        }
        #endregion
    }
}
