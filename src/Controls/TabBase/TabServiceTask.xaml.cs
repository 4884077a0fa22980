/*
 * Property page for a ServiceTask. On load it hands the task and validation results to
 * controlUnit, which handles basic data, error marking and saving; Save returns the result of
 * controlUnit.Save.
 */
using System;
using System.Windows.Controls;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Designer {
    public partial class TabServiceTask : MyTabBasePage {
        public ServiceTask TempServiceTask { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }

        public TabServiceTask() {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(ControlServiceTaskBase_Loaded);
        }

        #region 页面显示

        void ControlServiceTaskBase_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            Initdata();
            ValidaUI();
        }

        private void Initdata() {
            controlUnit.ReceiveNode = this.TempServiceTask;
            controlUnit.ErrorsResults = this.ErrorsResults;
        }
        public void ValidaUI() {
            // Nothing to mark when no results were supplied.
            if (ErrorsResults == null || ErrorsResults.Results == null) {
                return;
            }
            controlUnit.ValidaUI();
        }

        #endregion

        #region 页面初始化数据及保存数据

        public override bool Save() {
            Boolean flag = true;
            //基本信息
            if (!controlUnit.Save()) {
                // A failed basic save is reported as false to the caller.
                flag = false;
                return flag;
            }
            return flag;
        }
        #endregion
    }
}
