/*
 * Property page for a SequenceFlow. controlUnit handles the basic data, and a combo box edits the
 * integer Priority through a fixed three-entry list. The flow's Name is captured on load. After a
 * successful basic save, Priority is written back and SetTransitionName compares the current Name
 * with the one captured on load. Save stops before touching Priority if controlUnit.Save fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Components;

namespace VALRELIO.Workflow.Designer {
    public partial class TabTransition : MyTabBasePage {
        public SequenceFlow TempSequenceFlow { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }
        /// <summary>
        /// Name as it was on load; SetTransitionName compares against it after controlUnit.Save has
        /// run.
        /// </summary>
        private string oldName = "";
        /// <summary>
        /// The Value strings 0, 1 and -1 are parsed back to the flow's integer Priority; the blank
        /// entry stands for 0.
        /// </summary>
        List<ComboBoxData> listPriority = new List<ComboBoxData>() { new ComboBoxData() { Name = " ", Value = "0" }
           ,new ComboBoxData() { Name = "高", Value = "1" },new ComboBoxData() { Name = "低", Value = "-1" }
        };

        public TabTransition() {
            InitializeComponent();
            // This runs after InitializeComponent creates cbPrior, so the items exist before
            // Loaded selects one.
            InitalBasicData();
            this.Loaded += new RoutedEventHandler(ControlTransitionBase_Loaded);
        }
        #region 页面显示

        void ControlTransitionBase_Loaded(object sender, RoutedEventArgs e) {
            InitData();
        }

        private void InitData() {
            oldName = TempSequenceFlow.Name;
            controlUnit.ReceiveNode = TempSequenceFlow;
            controlUnit.ErrorsResults = ErrorsResults;
            // Matches on the string form of Priority, so 1 selects the second entry. A Priority
            // outside 0, 1 and -1 leaves the box empty, and Save then keeps the old value.
            cbPrior.SelectedItem = listPriority.FirstOrDefault(p => p.Value == TempSequenceFlow.Priority.ToString());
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
            //边属性
            if (cbPrior.SelectedItem != null) {
                // Every Value in listPriority is an integer string, so Parse only sees "0", "1" or
                // "-1".
                TempSequenceFlow.Priority = Int32.Parse(((ComboBoxData)cbPrior.SelectedItem).Value);
            }
            SetTransitionName();
            return flag;
        }

        private void SetTransitionName() {
            // This applies only when Name still equals the value captured at load. Then
            // Names.SetValue is called with the condition's name and an empty string.
            if (oldName == TempSequenceFlow.Name) {
                TempSequenceFlow.Names.SetValue(TempSequenceFlow.Condition.Name,"");
            }
        }
        #endregion

        #region 初始化基础数据
        private void InitalBasicData() {
            //优先级 
            this.cbPrior.DisplayMemberPath = "Name";
            this.cbPrior.ItemsSource = this.listPriority;
            // -1 means no selection until InitData picks the matching priority.
            this.cbPrior.SelectedIndex = -1;
        }
        #endregion
    }
}
