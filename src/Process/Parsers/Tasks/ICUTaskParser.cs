/*
 * Inherits all HandlerTaskParser behaviour and only changes the created object to an ICUTask.
 */
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class ICUTaskParser : HandlerTaskParser
    {
        protected override object DoCreateObject()
        {
            return new ICUTask();
        }        
    }
}
