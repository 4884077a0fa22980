/*
 * Creates a TriggerAction and leaves all parsing and serialization to BaseTriggerParser.
 * TriggerActionHandlerParser constructs this parser directly.
 */
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers.Common
{
    #region TriggerActionParser
    public class TriggerActionParser : BaseTriggerParser
    {
        #region Override Methods
        protected override object DoCreateObject()
        {
            return new TriggerAction();
        }
        #endregion
    }
    #endregion
}
