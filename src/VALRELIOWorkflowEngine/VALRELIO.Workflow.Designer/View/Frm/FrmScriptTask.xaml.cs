/*
 * Property dialog for a ScriptTask node. When the window loads, it takes the node from
 * NodeContext, clones it into tempScriptTask with CloneTools.CloneNode, builds the tab pages on
 * that copy, and lists them in a tree whose items are marked from validation results. OK saves the
 * current tab and passes the copy and the original node to NodeHandler.SaveAfter; Cancel closes
 * the window with a false DialogResult.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.Generic;

using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using Divelements.SandDock;
using System.Windows.Resources;

namespace VALRELIO.Workflow.Designer
{
    public partial class FrmScriptTask : MyFrmChildWindow
    {
        /// <summary>
        /// Registers itself as the current unit window. All setup waits for Loaded, which is when
        /// NodeContext is read.
        /// </summary>
        public FrmScriptTask(ViewDilalogParam param)
            : base(param)
        {
            InitializeComponent();

            CurrentWinInfo.CurrentUnitWindow = this;
            this.Loaded += new RoutedEventHandler(DlgPropertyScriptTask_Loaded);
        }

        /// <summary>
        /// The order matters: Unit must be set and the copy made before InitPage binds the tabs to
        /// tempScriptTask, and the tab objects must exist before AddControlTvItem attaches them to
        /// tree items. Without a ScriptTask in NodeContext, nothing is initialized.
        /// </summary>
        void DlgPropertyScriptTask_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsGetNodeFormNodeContext())
                return;

            CloneTools.CloneNode(Unit, tempScriptTask, false, true);

            EntityAndPropertytransfers.JoinProcessByNodeProperty(Unit.Properties, Unit.Process);

            InitPage();
            AddControlTvItem();
        }

        /// <summary>
        /// Returns true only when NodeContext exists and its Node is a ScriptTask. When NodeContext
        /// exists it also sets Unit, which updates the title, or sets Unit to null.
        /// </summary>
        private bool IsGetNodeFormNodeContext()
        {
            bool isMark = false;

            if (NodeContext == null)
                return isMark = false;

            Unit = NodeContext.Node as ScriptTask;
            if (Unit == null)
            {
                isMark = false;
            }
            else
            {
                isMark = true;
            }

            return isMark;
        }

        private ScriptTask _unit;
        /// <summary>
        /// A non-null node puts its name, followed by a fixed suffix, into the window title.
        /// </summary>
        public ScriptTask Unit
        {
            get { return _unit; }
            set 
            {
                _unit = value;
                if (_unit != null)
                    this.Title = string.Format("{0}", _unit.Name + "  属性");
            }
        }

        /// <summary>
        /// Working copy that the tab pages are bound to.
        /// </summary>
        private ScriptTask tempScriptTask = new ScriptTask();

        /// <summary>
        /// Three tab pages are recreated here and bound to parts of the copy; tabSkip and
        /// tabInstances keep their field instances and only receive the copy's data. Every page
        /// that takes error results gets NodeContext.ErrorsResults.
        /// </summary>
        private void InitPage()
        {
            tabScriptTaskBase = new TabScriptTask();
            tabScriptTaskBase.TempScriptTask = tempScriptTask;
            tabScriptTaskBase.ErrorsResults = NodeContext.ErrorsResults;

            tabScriptPage = new TabScript();
            tabScriptPage.TempScript = tempScriptTask.Script;
            tabScriptPage.CurrentNode = tempScriptTask;
            tabScriptPage.ErrorsResults = NodeContext.ErrorsResults;

            tabSkip.ReceiveTaskUnit = tempScriptTask;
            tabInstances.SrcMultiInstance = tempScriptTask.MultiInstance;

            tabProperty = new TabProperty();
            tabProperty.ReceivePropertyList = tempScriptTask.Properties;
            tabProperty.ErrorsResults = NodeContext.ErrorsResults;

            
        }

        /// <summary>
        /// Three of these instances are replaced in InitPage before they are used.
        /// </summary>
        TabScriptTask tabScriptTaskBase = new TabScriptTask();
        TabScript tabScriptPage = new TabScript();
        TabSkip tabSkip = new TabSkip();
        TabInstances tabInstances = new TabInstances();
        TabProperty tabProperty = new TabProperty();

        TreeViewItem tvItemScriptTaskBase = new TreeViewItem();
        TreeViewItem tvItemScript = new TreeViewItem();
        TreeViewItem tvItemSkip = new TreeViewItem();
        TreeViewItem tvItemInstances = new TreeViewItem();
        TreeViewItem tvItemProperty = new TreeViewItem();

        /// <summary>
        /// Builds the tree: the general item with the skip and multi-instance items as its
        /// children, then the script item, then the variables item. Validation marks are applied to
        /// the tree item instances mapped in GetDicValidaUI before their headers are set.
        /// </summary>
        private void AddControlTvItem()
        {
            ValidationTool.ValidaTvItem(NodeContext.ErrorsResults, GetDicValidaUI());

            List<TreeViewItem> lst = new List<TreeViewItem>();
            tvItemScriptTaskBase.Header = "常规";
            tvItemScriptTaskBase.Tag = tabScriptTaskBase;
            tabScriptTaskBase.ValidaUI();

            tvItemSkip.Header = "忽略";
            tvItemSkip.Tag = tabSkip;
            tvItemScriptTaskBase.Items.Add(tvItemSkip);

            tvItemInstances.Header = "多实例";
            tvItemInstances.Tag = tabInstances;
            tvItemScriptTaskBase.Items.Add(tvItemInstances);

            lst.Add(tvItemScriptTaskBase);

            tvItemScript.Header = "脚本";
            tvItemScript.Tag = tabScriptPage;
            lst.Add(tvItemScript);

            tvItemProperty.Header = "变量";
            tvItemProperty.Tag = tabProperty;
            lst.Add(tvItemProperty);

            controlTabTree.ContentControl = contentControl;
            controlTabTree.ListTvItem = lst;
        }

        /// <summary>
        /// If SaveCurrentTab fails, the dialog stays open and nothing is written. Unit's Names,
        /// Properties and Script.Properties are emptied before SaveAfter receives the copy and the
        /// node.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if(!controlTabTree.SaveCurrentTab())
                return;

            Unit.Names.Clear();

            Unit.Properties.Clear();
            Unit.Script.Properties.Clear();
            NodeHandler.SaveAfter(tempScriptTask, Unit, this);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Maps property paths to the tree item to mark: the name and the multi-instance settings
        /// go to the general item, the script text and script properties to the script item, and
        /// the task properties to the variables item.
        /// </summary>
        private Dictionary<string, object> GetDicValidaUI()
        {
            Dictionary<string, object> dicValidaUI = new Dictionary<string, object>();

            string strProperty = tempScriptTask.ObjectPath + ProcessPath.ProcessPathSeparator + "Name"; ;
            dicValidaUI.Add(strProperty, tvItemScriptTaskBase);

            strProperty = tempScriptTask.MultiInstance.ObjectPath + ProcessPath.ProcessPathSeparator + "Instances"; ;
            dicValidaUI.Add(strProperty, tvItemScriptTaskBase);

            strProperty = tempScriptTask.MultiInstance.ObjectPath + ProcessPath.ProcessPathSeparator + "ExecuteMode"; ;
            dicValidaUI.Add(strProperty, tvItemScriptTaskBase);

            strProperty = tempScriptTask.Script.ObjectPath + ProcessPath.ProcessPathSeparator + "ScriptString";
            dicValidaUI.Add(strProperty, tvItemScript);

            strProperty = tempScriptTask.Script.Properties.ObjectPath;
            dicValidaUI.Add(strProperty, tvItemScript);

            strProperty = tempScriptTask.Properties.ObjectPath;
            dicValidaUI.Add(strProperty, tvItemProperty);

            return dicValidaUI; 
        }
    }
}
