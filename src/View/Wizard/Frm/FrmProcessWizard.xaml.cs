/*
 * Wizard window for editing a Process node taken from NodeContext. On load it clones the node into
 * tempProcessObject and builds a base-info page and an entity-events page, both bound to that
 * copy. It shows the first page and hands the page list to controllerTool, which drives
 * navigation. Save stores the current page, clears the original's names and entities, and passes
 * the copy and the original to NodeHandler.SaveAfter.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow;

namespace VALRELIO.Workflow.Designer
{
    public partial class FrmProcessWizard : WizardContainer
    {
        private List<WizardSetp> frmlst;
        private VALRELIO.Workflow.Process.Process _processObject;

        public VALRELIO.Workflow.Process.Process Unit
        {
            get
            {
                return _processObject;
            }
            set
            {
                _processObject = value;
                // A non-null process also sets the window title from its name.
                if (_processObject != null)
                    this.Title = string.Format("{0}", _processObject.Name + "  向导属性");
            }
        }
        public FrmProcessWizard(ViewDilalogParam param)
            : base(param)
        {
            InitializeComponent();
            // Registers this window as the current unit window in the shared CurrentWinInfo.
            CurrentWinInfo.CurrentUnitWindow = this;
            this.MouseRightButtonDown += new MouseButtonEventHandler(
                CloseRightKey);
            this.Loaded += new RoutedEventHandler(DlgProcessWizard_Loaded);
        }
        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Working copy that the pages edit. It is created in the load handler and is null before
        /// that.
        /// </summary>
        VALRELIO.Workflow.Process.Process tempProcessObject;
        private void DlgProcessWizard_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a Process in NodeContext no pages are built and frmlst stays null.
            if (!IsGetNodeFormNodeContext())
            {
                return;
            }
            tempProcessObject = new VALRELIO.Workflow.Process.Process();
            CloneTools.CloneNode(this.Unit, tempProcessObject, false, true);
            PgProcessBase pSetpProcessBase = new PgProcessBase();
            // Pages are bound to the copy rather than to Unit.
            pSetpProcessBase.ReceiveNode = tempProcessObject;

            // Entity state is initialised from the copy's entities before the entity-events page
            // is created.
            EntityAndPropertytransfers.InitCurrentNodeEntity(tempProcessObject.Entities);
            PgProcessEntityEvents pSetpProcessTrigger = new PgProcessEntityEvents();
            pSetpProcessTrigger.ReceiveNode = tempProcessObject;

            frmlst = new List<WizardSetp>();
            frmlst.Add(pSetpProcessBase);
            frmlst.Add(pSetpProcessTrigger);

            DisplayFrmStep(pSetpProcessBase);

            // The first page is already shown. Setting Frmlst afterwards enables the navigation
            // buttons for index 0.
            controllerTool.FrmWizard = this;
            controllerTool.Frmlst = frmlst;

        }
        /// <summary>
        /// Sets Unit as a side effect. Returns true only when NodeContext holds a Process.
        /// </summary>
        bool IsGetNodeFormNodeContext()
        {
            bool res = false;
            if (this.NodeContext == null)
            {
                return res = false;
            }
            this.Unit = this.NodeContext.Node as VALRELIO.Workflow.Process.Process;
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
            // Picks the header text by page type; the trigger and entity-events pages share the
            // same text.
            if (frmStep is PgProcessBase)
            {
                this.labDiscripInfo.Text = "基本信息配置";
            }
            else if (frmStep is PgProcessTrigger)
            {
                this.labDiscripInfo.Text = "启动配置";
            }
            else if (frmStep is PgProcessEntityEvents)
            {
                this.labDiscripInfo.Text = "启动配置";
            }
            else
            {
                this.labDiscripInfo.Text = "";
            }
        }

        public override void Save()
        {
            // Order matters: the page on screen is saved into the copy first. Then the original's
            // names and entities are cleared, and only after that does SaveAfter receive the copy
            // and the original.
            this.controllerTool.SaveCurrentPage();
            Unit.Names.Clear();
            Unit.Entities.Clear();
            this.NodeHandler.SaveAfter(tempProcessObject, Unit, this);
        }

    }
}
