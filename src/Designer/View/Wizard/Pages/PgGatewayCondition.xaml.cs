/*
 * Condition page for a ConditionGateway that hands both the original gateway and its working copy
 * to controlGatewayCondition, as Unit and TempUnit. SetValue runs when the copy is assigned and
 * again on Loaded, and Save delegates to the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Gatewaies;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Abstractions;

namespace VALRELIO.Workflow.Designer
{  
    public partial class PgGatewayCondition : WizardSetp
    {
        /// <summary>
        /// SetValue does nothing while this flag is true.
        /// </summary>
        private bool setValue = false;
        /// <summary>
        /// Plain property: setting it does not call SetValue. It must therefore be assigned before
        /// ReceiveGatewayTaskTemp for the control to receive both values, as the gateway wizard's
        /// initializer does.
        /// </summary>
        public ConditionGateway ReceiveGatewayTask { get; set; }

        public ConditionGateway ReceiveGatewayTaskTemp
        {
            get { return _receiveGatewayTaskTemp; }
            set
            {
                _receiveGatewayTaskTemp = value;
                SetValue();
            }
        }

        public PgGatewayCondition()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PgGateway_Loaded);
        
        }

        private void PgGateway_Loaded(object sender, RoutedEventArgs e)
        {
            SetValue();
        }

        private void SetValue() {
            if (setValue) { return; }
            this.controlGatewayCondition.Unit = this.ReceiveGatewayTask;
            this.controlGatewayCondition.TempUnit = ReceiveGatewayTaskTemp;
        }

        public override void Save()
        {           
             //当修改下拉框,为修改中间的值赋值
            this.controlGatewayCondition.Save();
        }


        #region  声明实体变量
        //定义接收变量(Wizard传过来的值)
        private ConditionGateway _receiveGatewayTaskTemp;
        #endregion


    }
}
