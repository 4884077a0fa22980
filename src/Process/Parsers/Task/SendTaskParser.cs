/*
 * Inherits all HandlerTaskParser behaviour and only changes the created object to a SendTask.
 */
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class SendTaskParser : HandlerTaskParser
    {
        protected override object DoCreateObject()
        {
            return new SendTask();
        }        
    }
}
