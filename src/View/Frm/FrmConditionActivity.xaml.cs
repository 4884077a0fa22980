/*
 * Property window for a ConditionActivity node. On load it takes the node from NodeContext and
 * clones it into tempUnit, so all edits go to the copy. It then builds a general page (ClUnit) and
 * a condition page (TabCondition) bound to that copy, and gives them to controlTabTree as two tree
 * items. Validation errors from NodeContext are mapped to those items through object paths. OK
 * saves the current tab and has NodeHandler.SaveAfter carry the copy back to the original node;
 * Cancel only closes, so the original stays untouched.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Designer.Views;
using VALRELIO.Workflow.Designer.Presenters;
using VALRELIO.Workflow.Processes.Interface;
using System.Collections.Generic;

using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Documents;
using Newtonsoft.Json;
using System.Windows.Threading;
using VALRELIO.Workflow.Processes.Interface.WebRequestClass;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.Runtime;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;

using VALRELIO.Workflow.Designer.Parsers;
using VALRELIO.Workflow.Designer.Data;
using VALRELIO.Workflow.Designer.Control;
using VALRELIO.Workflow.Biz.Processes.JsonDataType;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.RuleWisdom;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.RuleWisdom.SystemAction;
using System.Windows;
using System.Windows.Resources;

namespace VALRELIO.Workflow.Designer
{
    public partial class FrmConditionActivity : VALRELIO.Workflow.Designer.MyFrmChildWindow
    {
        /// <summary>
        /// The setter also updates the title to the node's name followed by "  属性".
        /// </summary>
        public VALRELIO.Workflow.Process.Activities.ConditionActivity Unit
        {
            get { return _conditionActivity; }
            set
            {
                _conditionActivity = value;
                if (_conditionActivity != null)
                    this.Title = string.Format("{0}", _conditionActivity.Name + "  属性");
            }
        }
        /// <summary>
        /// Edit buffer filled from Unit on load. Pages write into it rather than into the real
        /// node.
        /// </summary>
        VALRELIO.Workflow.Process.Activities.ConditionActivity tempUnit = new VALRELIO.Workflow.Process.Activities.ConditionActivity();
        VALRELIO.Workflow.Process.Activities.ConditionActivity _conditionActivity;
        ClUnit controlUnit;
        TabCondition controlConditionPage;
        /// <summary>
        /// Both tree items exist from construction, so GetDicValidaUI can reference them before
        /// their headers and tags are set.
        /// </summary>
        System.Windows.Controls.TreeViewItem TvItemcontrolUnit = new System.Windows.Controls.TreeViewItem();
        System.Windows.Controls.TreeViewItem TvItemcontrolConditionPage = new System.Windows.Controls.TreeViewItem();
        public FrmConditionActivity(VALRELIO.Workflow.Chart.ViewDilalogParam param)
            : base(param)
        {
            InitializeComponent();
            // Registers this window as the current unit window. Message boxes such as the one in
            // DlgEntityRadio use it when there is no parent window.
            VALRELIO.Workflow.Chart.CurrentWinInfo.CurrentUnitWindow = this;
            this.Loaded += new RoutedEventHandler(DlgPropertyCondition_Loaded);
        }
        private void DlgPropertyCondition_Loaded(object sender, RoutedEventArgs e)
        {
            // When the context holds no ConditionActivity, the window stays empty and no pages are
            // built.
            if (!IsGetNodeFormNodeContext())
            {
                return;
            }
            CloneTools.CloneNode(Unit, tempUnit, false, true);

            // Runs on the original node's properties and its process, not on the copy.
            VALRELIO.Workflow.Designer.Parsers.EntityAndPropertytransfers.JoinProcessByNodeProperty(Unit.Properties, Unit.Process);

            InitPage();

            AddControlTvItem();
        }
        private bool IsGetNodeFormNodeContext()
        {

            bool res = false;
            if (NodeContext == null)
                return res = false;
            // The as-cast yields null for any other node type, which makes the load stop.
            Unit = NodeContext.Node as VALRELIO.Workflow.Process.Activities.ConditionActivity;

            if (Unit == null)
            {
                res = false;
            }
            else
            {
                res = true;
            }
            return res;
        }
        private void InitPage()
        {
            controlUnit = new ClUnit();
            // Both pages receive parts of the copy: the node itself for the general page and its
            // Condition object for the condition page.
            controlUnit.ReceiveNode = tempUnit;
            controlUnit.ErrorsResults = NodeContext.ErrorsResults;
            controlConditionPage = new TabCondition();
            controlConditionPage.Condition = tempUnit.Condition;
            controlConditionPage.ErrorsResults = NodeContext.ErrorsResults;

        }
        private void AddControlTvItem()
        {
            // Applies the context's errors to the tree items keyed by object path before the items
            // are handed to the tab tree.
            ValidationTool.ValidaTvItem(NodeContext.ErrorsResults, GetDicValidaUI());

            List<System.Windows.Controls.TreeViewItem> listTv = new List<System.Windows.Controls.TreeViewItem>();

            TvItemcontrolUnit.Header = "常规";
            TvItemcontrolUnit.Tag = controlUnit;
            // Only the general page is validated here; the condition page is not.
            controlUnit.ValidaUI();
            listTv.Add(TvItemcontrolUnit);

            TvItemcontrolConditionPage.Header = "条件";
            TvItemcontrolConditionPage.Tag = controlConditionPage;
            listTv.Add(TvItemcontrolConditionPage);

            controlTabTree.ContentControl = contentControl;
            controlTabTree.ListTvItem = listTv;
        }
        /// <summary>
        /// 确定按钮
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // If the current tab fails to save, the window stays open and nothing is written back.
            if (controlTabTree.SaveCurrentTab() == false)
                return;
            Unit.Names.Clear();
            NodeHandler.SaveAfter(tempUnit, Unit, this);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private Dictionary<string, object> GetDicValidaUI()
        {
            if (tempUnit == null)
                return null;
            Dictionary<string, object> ret = new Dictionary<string, object>();

            // An error on the copy's Name property marks the general item. An error on the Value
            // under the condition's path marks the condition item.
            string key = tempUnit.ObjectPath + VALRELIO.Workflow.Common.Validators.ProcessPath.ProcessPathSeparator + "Name";
            ret.Add(key, TvItemcontrolUnit);

            key = tempUnit.Condition.ObjectPath + VALRELIO.Workflow.Common.Validators.ProcessPath.ProcessPathSeparator + "Value";
            ret.Add(key, TvItemcontrolConditionPage);

            return ret;

        }

    }
}
