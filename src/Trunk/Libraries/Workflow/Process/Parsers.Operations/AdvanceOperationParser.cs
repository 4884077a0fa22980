/*
 * Creates an AdvanceOperation as the parsed object; its unitCode, remark and result attributes are
 * mapped by TaskOperationParser.
 */
using VALRELIO.Workflow.Process.Operations;
namespace VALRELIO.Workflow.Process.Parsers.Operations
{
	public class AdvanceOperationParser : TaskOperationParser
	{
		protected override object DoCreateObject()
		{
			return new AdvanceOperation();
		}

		public AdvanceOperation AdvanceOperation
		{
			get { return (AdvanceOperation) Object; }
		}
	}
}
