/*
 * Wizard window for editing a UserTask node from NodeContext, built the same way as the process
 * wizard. On load it clones the task into tempUserTask and builds a general page and a
 * handler-and-UI page on that copy. It then gives the page list to controllerTool for navigation.
 * Save stores the current page and passes the copy and the original to NodeHandler.SaveAfter,
 * without clearing anything on the original first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using VALRELIO.Workflow.Process.Entities;
using VALRELIO.Workflow.Process.Tasks;
namespace VALRELIO.Workflow.Designer
{
    public partial class FrmUserTaskWizard : WizardContainer
    {
        private List<WizardSetp> frmlst;
        private UserTask _unit;
        public UserTask Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
                // A non-null task also sets the window title from its name.
                if (_unit != null)
                    this.Title = string.Format("{0}", _unit.Name + "  向导属性");
            }
        }
        public FrmUserTaskWizard(ViewDilalogParam param)
            : base(param)
        {
            InitializeComponent();
            // Makes this window the current unit window in the shared CurrentWinInfo.
            CurrentWinInfo.CurrentUnitWindow = this;
            this.MouseRightButtonDown += new MouseButtonEventHandler(
                CloseRightKey);
            this.Loaded += new RoutedEventHandler(DlgUserTaskWizard_Loaded);
        }

        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Working copy shared by both pages. It is null until the load handler runs.
        /// </summary>
        UserTask tempUserTask;

        private void DlgUserTaskWizard_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a UserTask in NodeContext no pages are built and frmlst stays null.
            if (!IsGetNodeFormNodeContext())
            {
                return;
            }
            tempUserTask = new UserTask();
            CloneTools.CloneNode(this.Unit, tempUserTask, false, true);
            PgProcessBase pSetpProcessBase = new PgProcessBase();
            pSetpProcessBase.ReceiveNode = tempUserTask;

            PgUserTaskHandlerAndUI pSetpUserTaskHandlerAndUI = new PgUserTaskHandlerAndUI();
            // This page takes the task through ReceiveUserTask, not ReceiveNode.
            pSetpUserTaskHandlerAndUI.ReceiveUserTask = tempUserTask;

            frmlst = new List<WizardSetp>();
            frmlst.Add(pSetpProcessBase);
            frmlst.Add(pSetpUserTaskHandlerAndUI);
            DisplayFrmStep(pSetpProcessBase);

            // Setting Frmlst after the first page is shown makes controllerTool enable the buttons
            // for index 0.
            controllerTool.FrmWizard = this;
            controllerTool.Frmlst = frmlst;
        }
        /// <summary>
        /// Sets Unit as a side effect. Returns true only when NodeContext holds a UserTask.
        /// </summary>
        private bool IsGetNodeFormNodeContext()
        {
            bool res = false;
            if (this.NodeContext == null)
            {
                return res = false;
            }
            this.Unit = this.NodeContext.Node as UserTask;
            if (this.Unit == null)
            {
                res = false;
            }
            else
            {
                res = true;
            }
            return res;
        }

        public override void DisplayFrmStep(WizardSetp frmStep)
        {
            this.controlContent.Content = frmStep;
            // Picks the header text by page type; other pages get an empty header.
            if (frmStep is PgProcessBase)
            {
                this.labDiscripInfo.Text = "常规";
            }
            else if (frmStep is PgUserTaskHandlerAndUI)
            {
                this.labDiscripInfo.Text = "页面及处理人";
            }
            else
            {
                this.labDiscripInfo.Text = "";
            }
        }

        public override void Save()
        {
            // Saves the visible page into the copy before SaveAfter gets the copy and the
            // original.
            this.controllerTool.SaveCurrentPage();
            this.NodeHandler.SaveAfter(tempUserTask, Unit, this);

        }

    }
}
