/*
 * Wizard page that passes the Condition of a ConditionActivity to the controlCondition control and
 * lets that control commit edits on Save. SetValue runs when the activity is assigned and again on
 * Loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Abstractions;

namespace VALRELIO.Workflow.Designer
{  
    public partial class PgConditionActivity : WizardSetp
    {
        private bool setValue=false;
        public ConditionActivity ReceiveConditionTask
        {
            get { return _receiveConditionTask; }
            set {
                _receiveConditionTask = value;
                // The setter passes the Condition at once, so a page built by an object
                // initializer is ready before it is shown.
                SetValue();
            }
        }

        public PgConditionActivity()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PgCondition_Loaded);
        
        }

        private void PgCondition_Loaded(object sender, RoutedEventArgs e)
        {
            SetValue();
        }

        private void SetValue() {
            if (setValue) { return; }
            // ReceiveConditionTask must be non-null whenever this runs, including at Loaded, since
            // its Condition is read directly.
            this.controlCondition.Condition = this.ReceiveConditionTask.Condition;
        }

        public override void Save()
        {           
             //当修改下拉框,为修改中间的值赋值
            this.controlCondition.Save();
        }


        #region  声明实体变量
        //定义接收变量(Wizard传过来的值)
        private ConditionActivity _receiveConditionTask;
        #endregion


    }
}
