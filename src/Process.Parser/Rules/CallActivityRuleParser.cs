/*
 * Extends start-rule parsing for call-activity rules. It inherits StartRuleParser's handling of
 * topics, content, priority, calendar, attributes, urgers and the predefined section, and adds one
 * instances attribute.
 */
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    public class CallActivityRuleParser : StartRuleParser
    {
        protected override object DoCreateObject()
        {
            return new CallActivityRule();
        }

        public CallActivityRule CallActivityRule
        {
            get { return (CallActivityRule)_object; }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            // The read uses the current Instnaces value as its default, while the write passes an
            // empty default.
            CallActivityRule.Instnaces = _content.GetAttributeStringValue("instances", CallActivityRule.Instnaces);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("instances", CallActivityRule.Instnaces, "");
        }
    }
}
