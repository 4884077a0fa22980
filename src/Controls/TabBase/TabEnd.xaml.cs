/*
 * Property page for an EndEvent. The shared controlUnit handles the basic node data and its
 * validation marks, and the page itself binds one check box to TerminatProcess. Save writes the
 * check box back only after controlUnit.Save succeeds, so a failed basic save leaves
 * TerminatProcess unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer {
    public partial class TabEnd : MyTabBasePage {
        public EndEvent tempUnit { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }

        public TabEnd() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ControlEndBase_Loaded);
        }
        #region 页面显示
        void ControlEndBase_Loaded(object sender, RoutedEventArgs e) {
            controlUnit.ReceiveNode = tempUnit;
            controlUnit.ErrorsResults = ErrorsResults;
            // Load copies the flag into the check box, and Save copies it back.
            ckTerminatProcess.IsChecked = tempUnit.TerminatProcess;
            ValidaUI();
        }

        public void ValidaUI() {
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
                flag = false;
                return flag;
            }
            // .Value requires the check box to have a true or false state rather than null.
            tempUnit.TerminatProcess = ckTerminatProcess.IsChecked.Value;
            return flag;
        }
        #endregion
    }
}
