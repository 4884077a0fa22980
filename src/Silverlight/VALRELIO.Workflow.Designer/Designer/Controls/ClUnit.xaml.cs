/*
 * Tab page that edits one workflow Node's code, names and description. Setting ReceiveNode fills
 * the controls. ErrorsResults passes errors to the name control using a path built from
 * ReceiveNode, so the node must be set before the errors. Save refuses an empty or rejected code.
 * It then re-keys the node in the Nodes dictionary that holds it, which is its container's or the
 * process's when there is no container. Only after that does it write the code, names and
 * description back to the node.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClUnit : MyTabBasePage
    {
        Node _unit;
        ProcessValidationResults _errorsResults;
        /// <summary>
        /// Public field that also backs the write-only IsReadOnlyCode property.
        /// </summary>
        public bool _isReadOnlyCode = false;

        /// <summary>
        /// 对象
        /// </summary>
        public Node ReceiveNode { get { return _unit; } set { _unit = value; if (_unit != null) { InitData(); } } }

        /// <summary>
        /// 编号是否为只读模式
        /// </summary>
        public bool IsReadOnlyCode
        {
            set
            {
                _isReadOnlyCode = value;
                // Only true is applied, so setting false later does not make an already read-only
                // code box editable again.
                if (_isReadOnlyCode)
                {
                    txtCode.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// 是否显示表达式
        /// </summary>
        public bool IsVisbleExpress
        {
            set { controlName.IsVisbleExpress = value; }
        }

        /// <summary>
        /// 校核信息
        /// </summary>
        public ProcessValidationResults ErrorsResults
        {
            get { return _errorsResults; }
            set
            {
                _errorsResults = value;
                controlName.ErrorsResults = this.ErrorsResults;
                // Name errors are looked up under the node's ObjectPath plus the separator plus
                // "Name"; this reads ReceiveNode.
                controlName.currentLangPath = this.ReceiveNode.ObjectPath + ProcessPath.ProcessPathSeparator + "Name";
            }
        }

        public ClUnit()
        {

            InitializeComponent();

        }

        public void InitData()
        {
            if (ReceiveNode == null) return;
            controlNodeType.SrcNode = ReceiveNode;
            txtCode.Text = ReceiveNode.Code;
            controlName.SrcNameLst = ReceiveNode.Names.Values;
            // A null description is shown as an empty text box.
            txtDescription.Text = ReceiveNode.Description == null ? "" : ReceiveNode.Description;


        }

        public void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null) return;
            // Matches validation results to the code and description boxes through the
            // path-to-control map, then lets the name control validate itself.
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
            controlName.ValidaUI();
        }


        private bool CheckInput()
        {
            bool result = true;
            //判断编码是否为空
            if (txtCode.Text == "")
            {
                MessageBoxWindow win = new MessageBoxWindow("错误信息", "环节编号不能为空，请输入！", MessageBoxButtons.Ok, MessageBoxIcon.Error);
                win.Show();
                ChildWindowOverlay.HideChildWindowOverlay((CurrentWinInfo.CurrentParentWindow != null) ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, win);
                result = false;
                return result;
            }
            else
            {
                // Uniqueness is judged by AppStatic.CheckUnitID, given both the new text and the
                // node's current code.
                if (AppStatic.CheckUnitID(txtCode.Text, ReceiveNode.Code) == false)
                {
                    MessageBoxWindow win = new MessageBoxWindow("错误信息", "环节编号不能重复,请重新输入！", MessageBoxButtons.Ok, MessageBoxIcon.Error);
                    win.Show();
                    ChildWindowOverlay.HideChildWindowOverlay((CurrentWinInfo.CurrentParentWindow != null) ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, win);
                    result = false;
                    return result;
                }

            }
            return result;
        }

        //保存数据
        public override bool Save()
        {
            bool result = true;
            // When the check fails, nothing is written to the node or its dictionary.
            if (!CheckInput())
            {
                result = false;
                return result;
            }

            //更新主键
            if (ReceiveNode.Container == null)
            {
                AppStatic.UpdateDictionary<string, Node>(AppStatic.FlowChartObject.process.Nodes, ReceiveNode.Code, this.txtCode.Text);
            }
            else
            {
                AppStatic.UpdateDictionary<string, Node>(ReceiveNode.Container.Nodes, ReceiveNode.Code, this.txtCode.Text);
            }

            // Code is assigned after the dictionary update because that update is passed the old
            // code as ReceiveNode.Code.
            ReceiveNode.Code = txtCode.Text;
            this.controlName.Save();
            ReceiveNode.Description = txtDescription.Text;
            return result;
        }

        /// <summary>
        /// key:valida节点 value：表单控件
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetDicValidaUI()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // A code error is reported under the path ending in "ID", not "Code".
            string key = ReceiveNode.ObjectPath + ProcessPath.ProcessPathSeparator + "ID";
            dic.Add(key, this.txtCode);

            key = ReceiveNode.ObjectPath + ProcessPath.ProcessPathSeparator + "Description";
            dic.Add(key, this.txtDescription);

            return dic;
        }
    }
}
