/*
 * Parses and serializes a CCRule entirely through BaseUserRuleParser, adding only its creation and
 * a typed accessor.
 */
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    public class CCRuleParser : BaseUserRuleParser
    {
        protected override object DoCreateObject()
        {
            return new CCRule();
        }
        public CCRule CCRule
        {
            get { return (CCRule)_object; }
        }
    }
}
