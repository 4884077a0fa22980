/*
 * Code-behind for a control that edits one Rule's name and condition. Assigning SrcRule copies its
 * Name and Condition.Value into the name box and expression control, showing null values as empty
 * text, and a null rule empties both. Save writes the edited text back into that same Rule object,
 * so the rule changes only when Save is called.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Utils;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 条件属性配置
    /// </summary>
    public partial class ClRule : UserControl
    {

        private Rule _processRule;
        public Rule SrcRule
        {
            get
            {
                return _processRule;
            }
            set
            {
                _processRule = value;

                if (SrcRule != null)
                {
                    edtRuleName.Text = SrcRule.Name == null ? "" : SrcRule.Name;
                    controlExpression.Expression = SrcRule.Condition == null ? "" : SrcRule.Condition.Value;
                }
                else
                {
                    edtRuleName.Text = "";
                    controlExpression.Expression = "";
                }
            }
        }

        public ClRule()
        {
            InitializeComponent();
        }

        public void Save()
        {
            if (SrcRule == null)
                return;

            SrcRule.Name = edtRuleName.Text;
            SrcRule.Condition.Value = controlExpression.Expression ;
        }
    }
}
