/*
 * Abstract common base of the event parsers; it adds nothing to UnitParser.
 */
namespace VALRELIO.Workflow.Process.Parsers.Events
{
    public abstract class EventUnitParser : UnitParser
    {
        protected EventUnitParser()
        {
        }
    }
}
