/*
 * Inherits all HandlerTaskParser behaviour and only changes the created object to a
 * BusinessRuleTask.
 */
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class BusinessRuleTaskParser : HandlerTaskParser
    {
        protected override object DoCreateObject()
        {
            return new BusinessRuleTask();
        }
    }
}
