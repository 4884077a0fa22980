/*
 * Inherits all HandlerTaskParser behaviour and only changes the created object to a MessageTask.
 */
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class MessageTaskParser : HandlerTaskParser
    {
        protected override object DoCreateObject()
        {
            return new MessageTask();
        }        
    }
}
