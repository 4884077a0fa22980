using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class BusinessRuleTaskParser : TaskUnitParser
    {
        protected override object DoCreateObject()
        {
            return new BusinessRuleTask();
        }
    }
}
