/*
 * Wizard page that hands a CallActivity to the controlCallElement control and delegates Save to
 * it. SetValue runs when ReceiveCallActivity is assigned and again on Loaded, so the control
 * receives the activity even if the property was set before the page loaded.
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
    public partial class PgCallElement : WizardSetp
    {
        /// <summary>
        /// SetValue does nothing while this flag is true.
        /// </summary>
        private bool setValue = false;
        public CallActivity ReceiveCallActivity
        {
            get { return _receiveCallActivity; }
            set
            {
                _receiveCallActivity = value;
                // Pushes the value straight into the control; InitializeComponent has already run
                // in the constructor, so the control exists.
                SetValue();
            }
        }

        public PgCallElement()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PgCallActivity_Loaded);
        
        }

        private void PgCallActivity_Loaded(object sender, RoutedEventArgs e)
        {
            SetValue();
        }

        private void SetValue()
        {
            if (setValue) { return; }
            this.controlCallElement.SrcUnit = this.ReceiveCallActivity;
        }

        public override void Save()
        {           
             //当修改下拉框,为修改中间的值赋值
            this.controlCallElement.Save();
        }


        #region  声明实体变量
        //定义接收变量(Wizard传过来的值)
        private CallActivity _receiveCallActivity;
        #endregion


    }
}
