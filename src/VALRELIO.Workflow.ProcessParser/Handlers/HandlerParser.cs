/*
 * Abstract base for handler parsers. Its empty DoParseAttribute means a handler reads no
 * attributes unless a subclass adds that step.
 */
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Parsers.Handlers
{
    public abstract class HandlerParser : ParserImpl
    {
        protected override void DoParseAttribute()
        {
        }
        protected HandlerParser()
        {
        }
    }
}
