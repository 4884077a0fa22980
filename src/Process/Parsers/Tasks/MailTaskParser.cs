/*
 * Inherits all HandlerTaskParser behaviour and only changes the created object to a MailTask.
 */
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class MailTaskParser : HandlerTaskParser
    {
        protected override object DoCreateObject()
        {
            return new MailTask();
        }        
    }
}
