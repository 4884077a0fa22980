/*
 * Maps a TransRule through BaseUserRuleParser2, adding a mode attribute and an advanceTo
 * attribute.
 */
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    public class TransRuleParser : BaseUserRuleParser2
    {
        protected override object DoCreateObject()
        {
            return new TransRule();
        }
        public TransRule TransRule
        {
            get { return (TransRule)_object; }
        }
        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            // Mode is read with an empty default, so a missing attribute clears any preset mode,
            // while advanceTo keeps the current value. On write, advanceTo passes "prev" as its
            // default argument.
            TransRule.Mode = _content.GetAttributeStringValue("mode", "");
            TransRule.ThenAdvanceMode = _content.GetAttributeStringValue("advanceTo", TransRule.ThenAdvanceMode);
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("mode", TransRule.Mode, "");
            _content.SetAttributeStringValue("advanceTo", TransRule.ThenAdvanceMode, "prev");
        }
    }
}
