/*
 * Inherits all HandlerTaskParser behaviour and only changes the created object to a ReceiveTask.
 */
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class ReceiveTaskParser : HandlerTaskParser
    {
        protected override object DoCreateObject()
        {
            return new ReceiveTask();
        }        
    }
}
