/*
 * Maps a notice rule, using BaseUserRuleParser for the shared user-rule content and adding one
 * when attribute. That attribute is read with the rule's current value as default and written with
 * an empty default.
 */
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    public class NoticeRuleParser : BaseUserRuleParser
    {
        protected override object DoCreateObject()
        {
            return new NoticeRule();
        }
        public NoticeRule NoticeRule
        {
            get { return (NoticeRule)_object; }
        }
        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            NoticeRule.When = _content.GetAttributeStringValue("when", NoticeRule.When);
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("when", NoticeRule.When, "");
        }
    }
}
