/*
 * Service tab that lets the user choose an entity, external (web) or DLL service and edit it
 * without touching SrcService until Save. On first load it creates three working Service objects,
 * copies SrcService into the one that matches its DllService or WebService flag, and checks the
 * radio button for that kind. Checking a radio button unchecks the other two and shows that kind's
 * editor. Each editor is created once and kept, so edits survive switching back and forth. Save
 * writes only the kind that is checked: its editor saves into its working copy, SrcService's
 * Parameters and Properties are emptied, and the copy is cloned back onto SrcService.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabService : MyTabBasePage
    {
        public Service SrcService { get; set; }
        public VALRELIO.Workflow.Process.Node CurrentNode { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }

        public TabService()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(TabService_Loaded);
        }

        private void TabService_Loaded(object sender, RoutedEventArgs e)
        {
            // With no service there is nothing to edit; the working copies stay null, so Save
            // later writes nothing.
            if (SrcService == null)
                return;

            // Loaded can fire more than once; this guard keeps the existing working copies and
            // their edits instead of rebuilding them.
            if (TempEntityService != null)
                return;

            // One copy per kind; the two that don't match SrcService start as new Service objects,
            // so switching kind begins from a fresh service rather than the current settings.
            TempEntityService = new Service();
            TempExternService = new Service();
            TempDllService = new Service();

            if (SrcService.DllService)
            {
                CloneTools.CloneBaseDate(SrcService, TempDllService, AppStatic.FlowChartObject.process);
                SrcService.CloneOwnerTo(TempDllService);
            }
            else if (SrcService.WebService)
            {
                CloneTools.CloneBaseDate(SrcService, TempExternService, AppStatic.FlowChartObject.process);
                SrcService.CloneOwnerTo(TempExternService);
            }
            else
            {
                CloneTools.CloneBaseDate(SrcService, TempEntityService, AppStatic.FlowChartObject.process);
                SrcService.CloneOwnerTo(TempEntityService);
            }

            // Checking a radio button raises its Checked handler, which builds and shows the
            // matching editor.
            if (SrcService.WebService)
            {
                this.rdExternService.IsChecked = true;
            }
            else if (SrcService.DllService)
            {
                this.rdDllService.IsChecked = true;
            }
            else
            {
                this.rdEnityService.IsChecked = true;
            }
        }

        private void rdEnityService_Checked(object sender, RoutedEventArgs e)
        {
            // The other two buttons are unchecked by hand, so only this kind stays selected, and
            // that is the one Save picks.
            if (this.rdEnityService.IsChecked.Value)
            {
                this.rdExternService.IsChecked = false;
                this.rdDllService.IsChecked = false;
                InitEnityService();
            }
        }
        /// <summary>
        /// 初始化实体服务
        /// </summary>
        private void InitEnityService()
        {
            // Created on first selection only; later selections show the same instance with its
            // unsaved edits. CurrentNode and ErrorsResults are set before SrcService because
            // assigning SrcService loads and validates the control.
            if (clEntityService == null)
            {
                clEntityService = new ClEntityService();
                clEntityService.CurrentNode = CurrentNode;
                clEntityService.ErrorsResults = ErrorsResults;
                clEntityService.SrcService = TempEntityService;
            }

            this.contentControl.Content = clEntityService;
        }

        private void rdExternService_Checked(object sender, RoutedEventArgs e)
        {
            if (this.rdExternService.IsChecked.Value)
            {
                this.rdEnityService.IsChecked = false;
                this.rdDllService.IsChecked = false;
                InitExternService();
            }
        }

        /// <summary>
        /// 初始化外部服务
        /// </summary>
        private void InitExternService()
        {
            if (clExternService == null)
            {
                clExternService = new ClExternService();
                clExternService.CurrentNode = CurrentNode;
                clExternService.ErrorsResults = ErrorsResults;
                clExternService.SrcService = TempExternService;
            }
            this.contentControl.Content = clExternService;
        }

        private void rdDllService_Checked(object sender, RoutedEventArgs e)
        {
            if (this.rdDllService.IsChecked.Value)
            {
                this.rdEnityService.IsChecked = false;
                this.rdExternService.IsChecked = false;
                InitDllService();
            }
        }

        /// <summary>
        /// 初始化DLL服务
        /// </summary>
        private void InitDllService()
        {
            if (clDllService == null)
            {
                // The external-service editor is reused for DLL services, with its two captions
                // relabelled for a class name and a method.
                clDllService = new ClExternService();
                clDllService.lblUrl.Text = "类名:";
                clDllService.lblOperation.Text = "方法:";
                clDllService.CurrentNode = CurrentNode;
                clDllService.ErrorsResults = ErrorsResults;
                clDllService.SrcService = TempDllService;
            }
            this.contentControl.Content = clDllService;
        }

        /// <summary>
        /// Only one Save* runs, for whichever radio button is checked; the result is true in every
        /// case.
        /// </summary>
        public override bool Save()
        {
            if (this.rdEnityService.IsChecked.Value)
            {
                SaveEntityService();
            }
            else if (this.rdExternService.IsChecked.Value)
            {
                SaveExternService();
            }
            else if (this.rdDllService.IsChecked.Value)
            {
                SaveDllService();
            }

            return true;
        }

        /// <summary>
        /// Working copies, one per service kind, that the editors change; SrcService is written
        /// only in Save.
        /// </summary>
        Service TempEntityService;
        Service TempExternService;
        Service TempDllService;

        /// <summary>
        /// Editors created lazily by the Init* methods; clDllService is a ClExternService with DLL
        /// captions.
        /// </summary>
        ClEntityService clEntityService;
        ClExternService clExternService;
        ClExternService clDllService;

        /// <summary>
        /// 保存实体服务
        /// </summary>
        private void SaveEntityService()
        {
            if (TempEntityService != null && this.SrcService != null)
            {
                // The editor saves into its working copy first, so the clone below carries the
                // latest text box values. Emptying both lists means entries removed in the editor
                // do not remain unless the clone puts them back.
                this.clEntityService.Save();
                SrcService.Parameters.Clear();
                SrcService.Properties.Clear();
                CloneTools.CloneBaseDate(TempEntityService, SrcService, AppStatic.FlowChartObject.process);
            }
        }

        private void SaveExternService()
        {
            if (TempExternService != null && this.SrcService != null)
            {
                // Same order as SaveEntityService, applied to the external-service copy.
                clExternService.Save();
                SrcService.Parameters.Clear();
                SrcService.Properties.Clear();
                CloneTools.CloneBaseDate(TempExternService, SrcService, AppStatic.FlowChartObject.process);
            }
        }

        private void SaveDllService()
        {
            if (TempDllService != null && this.SrcService != null)
            {
                // Same order again, applied to the DLL copy.
                clDllService.Save();
                SrcService.Parameters.Clear();
                SrcService.Properties.Clear();
                CloneTools.CloneBaseDate(TempDllService, SrcService, AppStatic.FlowChartObject.process);
            }
        }
    }
}
