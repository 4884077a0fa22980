/*
 * Reuses catch-event parsing, including its signal attribute, but creates a StartEvent instance.
 */
using VALRELIO.Workflow.Process.Events;

namespace VALRELIO.Workflow.Process.Parsers.Events
{
    public class StartEventParser : CatchEventParser
    {
        #region Public Methods
        protected override object DoCreateObject()
        {
            return new StartEvent();
        }
        #endregion

    }
}
