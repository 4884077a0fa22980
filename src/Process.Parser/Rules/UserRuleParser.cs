/*
 * Maps a user rule through BaseUserRuleParser2, adding an executor definition attribute and lists
 * of controller and urger children.
 */
using System;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    public class UserRuleParser : BaseUserRuleParser2
    {
        protected override object DoCreateObject()
        {
            return new UserRule();
        }

        public UserRule UserRule
        {
            get { return (UserRule)_object; }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            // ExecutorDef takes the executor attribute as a string, with its current value as the
            // default.
            UserRule.ExecutorDef = _content.GetAttributeStringValue("executor", UserRule.ExecutorDef);
            UserRule.ExecutorDef = _content.GetAttributeStringValue("executor", UserRule.ExecutorDef);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("executor", UserRule.ExecutorDef, "");
            _content.SetAttributeStringValue("executor", UserRule.ExecutorDef, "");
            // Controllers and urgers are written as lists of controller and urger elements, which
            // DoAfterParseChildNode maps back on read.
            DoSerializeList(UserRule.Controllers, "controller");
            DoSerializeList(UserRule.Urgers, "urger");
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Both lists hold Executor objects, told apart only by element name, and the casts are
            // unchecked. Other names fall through to BaseUserRuleParser, which handles executor
            // and executorRange.
            if (node.GetName().Equals("controller"))
            {
                UserRule.Controllers.Add((Executor)parser.Object); return;
            }
            if (node.GetName().Equals("urger"))
            {
                UserRule.Urgers.Add((Executor)parser.Object); return;
            }

            base.DoAfterParseChildNode(node, parser);
        }
    }
}
