/*
 * Creates a CCRuleHandler. The DoParseAttribute override only reaches HandlerParser's empty
 * version, so no attributes are read; rules come from RuleHandlerParser.
 */
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Parsers.Handlers
{
    public class CCRuleHandlerParser : RuleHandlerParser
    {
        #region Public Methods
        protected override object DoCreateObject()
        {
            return new CCRuleHandler();
        }
        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
        }
        #endregion
    }
}
