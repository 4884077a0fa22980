/*
 * Edits a node's event handler on a working copy. On load it creates an empty handler of the same
 * kind as SrcIHandler (service, script or tips), copies the source into it with CloneTools, and
 * shows the matching tab page bound to that copy. OK makes the tab save into the copy and then
 * clones the copy back onto SrcIHandler. Cancel and Escape close without copying back, so the
 * source changes only on OK. SrcIHandler and CurrentNode must be set before the dialog loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Common;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Common.Actions;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgEventTagHandler : MyExpressChildWindow
    {
        /// <summary>
        /// Set when the tips handler had no rule list, so the tab edits the standalone tipsRuleLst
        /// and OK must merge those rules in.
        /// </summary>
        private bool IsAddRuleTips = false;//是否新增tips规则集
        /// <summary>
        /// Rule list created for a tips handler that had none; the tab page fills it directly.
        /// </summary>
        public ProcessList<Rule> tipsRuleLst;
        /// <summary>
        /// Assigned in InitPage only for a tips handler, and reused by OK to reach its Rules.
        /// </summary>
        private TipsHandler tipsHandler = null;
        public IHandler SrcIHandler { get; set; }
        public IHandler TempIHandler{ get; set; }

        public Node CurrentNode { get; set; }//当前编辑的节点

        public DlgEventTagHandler()
        {
            InitializeComponent();
            // Setup waits for Loaded, so callers can assign SrcIHandler and CurrentNode after
            // construction.
            this.Loaded += new RoutedEventHandler(DlgEventTagHandler_Loaded);
        }

        /// <summary>
        /// DlgEventTagHandler_Loaded
        /// </summary>
        private void DlgEventTagHandler_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化克隆对象
            if (SrcIHandler is ServiceHandler)
            {
                // A fresh, empty handler of the same kind receives the clone, so edits never touch
                // SrcIHandler before OK.
                TempIHandler = new ServiceHandler();
            }
            else if (SrcIHandler is ScriptHandler)
            {
                TempIHandler = new ScriptHandler();
            }
            else if (SrcIHandler is TipsHandler)
            {
                TempIHandler = new TipsHandler();
            }

            //克隆处理
            CloneTools.CloneHandler(SrcIHandler, TempIHandler, AppStatic.FlowChartObject.process);

            //初始化UI
            InitPage();
        }

        /// <summary>
        /// InitPage
        /// </summary>
        private void InitPage()
        {
            //Service处理器
            if (TempIHandler is ServiceHandler)
            {
                ServiceHandler serviceHandler = TempIHandler as ServiceHandler;
                TabService pg1 = new TabService();
                contentControl.Content = pg1;
                pg1.CurrentNode = this.CurrentNode;
                // The tab edits the Service object of the working copy, not that of the source
                // handler.
                pg1.SrcService = serviceHandler.Service;
                pg1.CurrentNode = this.CurrentNode;
            }
            //Script处理器
            else if (TempIHandler is ScriptHandler)
            {
                ScriptHandler scriptHandler = TempIHandler as ScriptHandler;
                TabScript pg1 = new TabScript();
                contentControl.Content = pg1;
                pg1.TempScript = scriptHandler.Script;
                pg1.CurrentNode = this.CurrentNode;
            }
            //Tips处理器
            else if (TempIHandler is TipsHandler)
            {
                tipsHandler = TempIHandler as TipsHandler;
                TabRuleTip pg1 = new TabRuleTip();
                contentControl.Content = pg1;
                //Rules
                if (tipsHandler.Rules == null)
                {
                    // No rule list yet: the tab fills a new list whose items OKButton_Click later
                    // adds to tipsHandler.Rules.
                    IsAddRuleTips = true;
                    tipsRuleLst = new ProcessList<Rule>(false);
                    pg1.ReceiveRuleLst = tipsRuleLst;
                }
                else
                {
                    IsAddRuleTips = false;
                    // Existing rules are edited on the working copy's own list.
                    pg1.ReceiveRuleLst = tipsHandler.Rules;
                }
            }
        }

        /// <summary>
        /// OK保存按钮
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            //Service处理器
            if (TempIHandler is ServiceHandler)
            {
                TabService pg1 = contentControl.Content as TabService;
                if (pg1 != null)
                    pg1.Save();
            }
            //Script处理器
            else if (TempIHandler is ScriptHandler)
            {
                TabScript pg1 = contentControl.Content as TabScript;
                if (pg1 != null)
                    pg1.Save();
            }
            //Tips处理器
            else if (TempIHandler is TipsHandler)
            {
                TabRuleTip pg1 = contentControl.Content as TabRuleTip;
                if (pg1 != null)
                {
                    // The tab writes its fields into the working copy before the copy is cloned
                    // back.
                    pg1.Save();
                    //Rules
                    if (IsAddRuleTips && tipsRuleLst != null)
                    {
                        // Rules gathered in the standalone list are appended one by one to the
                        // copy's rule list.
                        foreach (var item in tipsRuleLst)
                        {
                            tipsHandler.Rules.Add(item);
                        }
                    }
                }
            }

            //克隆处理
            CloneTools.CloneHandler(TempIHandler, SrcIHandler, AppStatic.FlowChartObject.process);

            // The true result follows the clone-back, so a caller that reads SrcIHandler after a
            // true result sees the edits.
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without cloning back, which discards the working copy.
            this.DialogResult = false;
        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape behaves like Cancel.
                this.DialogResult = false;
            }
        }
    }
}
