/*
 * Hosts a three-step wizard for a VoteTask node, mirroring the approval wizard. On load it reads
 * the node from NodeContext, clones it into a fresh tempVoteTask, and builds the general,
 * pages-and-handlers and vote pages around that copy. The page list and this window go to
 * controllerTool. Save has the current page saved and then hands the copy and the original to
 * NodeHandler.SaveAfter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Designer.Tool;
using System.Windows.Input;

namespace VALRELIO.Workflow.Designer
{
    public partial class FrmVoteTaskWizard : WizardContainer
    {

        #region ============================= Attributes =============================

        private VoteTask _unit;
        /// <summary>
        /// Setting Unit also sets the window title to the node name followed by the
        /// wizard-properties label.
        /// </summary>
        public VoteTask Unit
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

        //单元备份
        VoteTask tempVoteTask;
        /// <summary>
        /// Pages in step order; built in the Loaded handler and shared with controllerTool.
        /// </summary>
        List<WizardSetp> frmlst;

        public FrmVoteTaskWizard(ViewDilalogParam param)
            : base(param)
        {
            InitializeComponent();
            CurrentWinInfo.CurrentUnitWindow = this;
            // Right-button presses are marked handled so they stop at this window.
            this.MouseRightButtonDown += CloseRightKey;
            Loaded += new RoutedEventHandler(DlgVoteWizard_Loaded);
        }

        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// With a null NodeContext it returns before any page or copy exists; otherwise
        /// tempVoteTask is created here rather than with the window.
        /// </summary>
        void DlgVoteWizard_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsGetNodeFormNodeContext())
            {
                return;
            }

            tempVoteTask = new VoteTask();
            CloneTools.CloneNode(Unit, tempVoteTask, false,true);

            PgProcessBase FrmStepProcessBase = new PgProcessBase();
            FrmStepProcessBase.ReceiveNode = tempVoteTask;

            PgUserTaskHandlerAndUI FrmStepUserTaskHandlerAndUI = new PgUserTaskHandlerAndUI();
            FrmStepUserTaskHandlerAndUI.ReceiveUserTask = tempVoteTask;

            PgVote FrmStepVote = new PgVote();
            // The vote page gets the copy's rule list directly and may append a new rule to it on
            // Save.
            FrmStepVote.ReceiveRuleLst = tempVoteTask.VoteRules;

            //向导执行的页面
            frmlst = new List<WizardSetp>();
            frmlst.Add(FrmStepProcessBase);
            frmlst.Add(FrmStepUserTaskHandlerAndUI);
            frmlst.Add(FrmStepVote);
            // The general page is the first one shown.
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
            Unit = NodeContext.Node as VoteTask;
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
        /// Shows the page and sets the caption from its type: General, Pages and handlers or
        /// Countersign; any other type clears the caption.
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
            else if (frmStep is PgVote)
            {
                this.labDiscripInfo.Text = "会签";
            }
            else
            {
                this.labDiscripInfo.Text = "";
            }

        }

        //保存
        public override void Save()
        {           
            // The visible page must be saved before SaveAfter so its edits are in tempVoteTask.
            controllerTool.SaveCurrentPage();
            NodeHandler.SaveAfter(tempVoteTask, Unit,this);
        }

    }

    #endregion
}
