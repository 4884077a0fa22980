/*
 * Wizard page that edits a trigger list through the clTrigger control. The list is handed over
 * only in the Loaded handler, so Triggers must be assigned before the page loads; Save delegates
 * to the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Abstractions;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{  
    /// <summary>
    /// 右键菜单向导窗口版中的触发器Trigger
    /// </summary>
    public partial class PgProcessTrigger : WizardSetp
    {

        #region 声明实体变量
        //定义接收方
        public ProcessList<VALRELIO.Workflow.Process.Trigger> Triggers { get; set; }
        #endregion

        public PgProcessTrigger()
        {
            InitializeComponent();
            this.Loaded+=new RoutedEventHandler(PgProcessTrigger_Loaded);

        }

        void PgProcessTrigger_Loaded(object sender, RoutedEventArgs e)
        {
            // Configures the control before giving it the list: timer options are shown and the
            // action type is "start".
            this.clTrigger.IsDisplayTimer = true;
            //新增、修改、 删除/放弃 pause/挂起 start 启动 abort 结束 
            this.clTrigger.ActionType = "start";
            this.clTrigger.Triggers = this.Triggers;
        }

        public override void Save()
        { 
            //1.统一赋值
            this.clTrigger.Save();
        }



    }
}
