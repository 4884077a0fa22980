/*
 * Shared base for rule parsers. It reads and writes the rule's name attribute and its condition
 * child on the object the subclass creates, seen through Rule. A condition child fills the rule's
 * existing Condition in place, and that condition is written back only when it is enabled.
 */
using System;

using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Parsers;
using VALRELIO.Workflow.Process.Rules;


namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    /// <summary>
    /// 规则解析器。
    /// </summary>
    public abstract class RuleParser : ParserImpl
    {
        /// <summary>
        /// 解析属性。
        /// </summary>
        protected override void DoParseAttribute()
        {
            Rule.Name = _content.GetAttributeStringValue("name", "");
        }

        /// <summary>
        /// 解析孩子结点之前。
        /// </summary>
        /// <param name="node">节点。</param>
        /// <param name="parser">解析器。</param>
        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            if (node.GetName().Equals("condition"))
            {
                // The child parser fills the rule's own Condition object instead of creating a new
                // one.
                parser.Object = Rule.Condition;
                return;
            }
            base.DoBeforeParseChildNode(node, parser);
        }

        /// <summary>
        /// 获取规则。
        /// </summary>
        public VALRELIO.Workflow.Process.Rules.Rule Rule
        {
            get
            {
                // The cast throws InvalidCastException if the subclass created anything other than
                // a Rule.
                return (VALRELIO.Workflow.Process.Rules.Rule)_object;
            }
        }

        /// <summary>
        /// 执行序列化。
        /// </summary>
        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("name", Rule.Name, "");
            // A rule whose condition is disabled writes no condition element at all.
            if (Rule.Condition.Enabled)
            {
                DoSerializeObject(Rule.Condition, "condition");
            }
        }

        /// <summary>
        /// 清空。
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            Rule.Condition.Clear();
        }
    }
}
