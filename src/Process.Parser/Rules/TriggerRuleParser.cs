/*
 * Maps a trigger rule through BaseUserRuleParser2, adding a mode, a lock flag and an approval
 * child.
 */
using System;
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    public class TriggerRuleParser : BaseUserRuleParser2
    {
        protected override object DoCreateObject()
        {
            return new TriggerRule();
        }

        public TriggerRule TriggerRule
        {
            get { return (TriggerRule)_object; }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            // Mode uses an empty default, while lock keeps the rule's current value.
            TriggerRule.Mode = _content.GetAttributeStringValue("mode", "");
            TriggerRule.Lock = _content.GetAttributeBoolValue("lock", TriggerRule.Lock);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("mode", TriggerRule.Mode, "");
            _content.SetAttributeBoolValue("lock", TriggerRule.Lock, true);
            // The approval is serialized with no Enabled or limit check.
            DoSerializeObject(TriggerRule.Approval, "");
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            // An approval child fills the rule's existing Approval instead of creating a new
            // object.
            if (node.GetName().Equals("approval"))
            {
                parser.Object = TriggerRule.Approval; return;
            }
            base.DoBeforeParseChildNode(node, parser);
        }
    }
}
