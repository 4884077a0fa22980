/*
 * Hosts a three-step wizard for an ApprovalTask node. On load it takes the node from NodeContext,
 * clones it into tempApprovalTask, and builds the general, pages-and-handlers and approval pages,
 * each pointing at that copy. controllerTool receives this window and the page list. Save has
 * controllerTool save the page on screen and then passes the copy and the original to
 * NodeHandler.SaveAfter. Until Save, the pages edit only the copy.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Designer.Tool;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Rules;
using System.Windows.Input;

namespace VALRELIO.Workflow.Designer
{
    public partial class FrmApprovalTaskWizard : WizardContainer
    {
        /// <summary>
        /// Working copy, created together with the window; it receives Unit's content on load and
        /// is what every page edits.
        /// </summary>
        ApprovalTask tempApprovalTask = new ApprovalTask();

        List<WizardSetp> frmlst;

        #region ============================= Attributes =============================

        private ApprovalTask _unit;
        /// <summary>
        /// Setting Unit also sets the window title to the node name followed by the
        /// wizard-properties label.
        /// </summary>
        public ApprovalTask Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
                Title = string.Format("{0}", _unit.Name + "  向导属性");
            }
        }

        public FrmApprovalTaskWizard(ViewDilalogParam param)
            : base(param)
        {
            InitializeComponent();
            CurrentWinInfo.CurrentUnitWindow = this;
            // Right-button presses are marked handled so they do not route beyond the wizard.
            this.MouseRightButtonDown += CloseRightKey;
            Loaded += new RoutedEventHandler(DlgApprovalWizard_Loaded);
        }

        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }


        /// <summary>
        /// With a null NodeContext it stops before building any page, so the content area stays
        /// empty.
        /// </summary>
        void DlgApprovalWizard_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsGetNodeFormNodeContext())
            {
                return;
            }

            CloneTools.CloneNode(Unit, tempApprovalTask, false,true);

            PgProcessBase FrmStepProcessBase = new PgProcessBase();
            FrmStepProcessBase.ReceiveNode = tempApprovalTask;

            PgUserTaskHandlerAndUI FrmStepUserTaskHandlerAndUI = new PgUserTaskHandlerAndUI();
            FrmStepUserTaskHandlerAndUI.ReceiveUserTask = tempApprovalTask;

            PgApproval FrmStepApproval = new PgApproval();
            // The approval page gets the copy's rule list itself, and its Save may append a new
            // rule to that list.
            FrmStepApproval.ReceiveRuleLst = tempApprovalTask.ApprovalRules;

            //向导执行的页面
            frmlst = new List<WizardSetp>();
            frmlst.Add(FrmStepProcessBase);
            frmlst.Add(FrmStepUserTaskHandlerAndUI);          
            frmlst.Add(FrmStepApproval);
            // The list holds the pages in general, pages-and-handlers, approval order, and the
            // first is shown at once.
            DisplayFrmStep(FrmStepProcessBase);
            //向导工具
            controllerTool.FrmWizard = this;
            controllerTool.Frmlst = frmlst;
        }

        private bool IsGetNodeFormNodeContext()
        {
            bool returnvalue = false;
            if (NodeContext == null)
            {
                return returnvalue = false;
            }
            Unit = NodeContext.Node as ApprovalTask;
            if (Unit == null)
            {
                returnvalue = false;
            }
            else
            {
                returnvalue = true;
            }
            return returnvalue;
        }
        /// <summary>
        /// Puts the page into controlContent and sets the caption by page type: General, Pages and
        /// handlers or Approval; any other page type gets an empty caption.
        /// </summary>
        public override void DisplayFrmStep(WizardSetp frmStep)
        {
            controlContent.Content = frmStep;

            if (frmStep is PgProcessBase)
            {
                this.labDiscripInfo.Text = "常规";
            }
            else if (frmStep is PgUserTaskHandlerAndUI)
            {
                this.labDiscripInfo.Text = "页面及处理人";
            }
            else if (frmStep is PgApproval)
            {
                this.labDiscripInfo.Text = "审批";
            }
            else
            {
                this.labDiscripInfo.Text = "";
            }


        }
        /// <summary>
        /// The page on screen is saved first so that its edits are already in tempApprovalTask when
        /// SaveAfter receives the copy and the original.
        /// </summary>
        public override void Save()
        {
            controllerTool.SaveCurrentPage();
            NodeHandler.SaveAfter(tempApprovalTask, Unit, this);
            
           
        }
        #endregion
    }



}
