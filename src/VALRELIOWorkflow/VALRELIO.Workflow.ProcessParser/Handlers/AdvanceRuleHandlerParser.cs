/*
 * Creates an AdvanceRuleHandler. The DoParseAttribute override only reaches HandlerParser's empty
 * version, so no attributes are read; rules come from RuleHandlerParser.
 */
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Parsers.Handlers
{
    public class AdvanceRuleHandlerParser : RuleHandlerParser
    {
        #region Public Methods
        protected override object DoCreateObject()
        {
            return new AdvanceRuleHandler();
        }
        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
        }
        #endregion
    }
}
