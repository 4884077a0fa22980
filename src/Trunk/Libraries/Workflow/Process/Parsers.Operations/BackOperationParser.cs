/*
 * Creates a BackOperation as the parsed object, inheriting the unitCode, remark and result
 * attribute mapping from TaskOperationParser.
 */
using VALRELIO.Workflow.Process.Operations;
namespace VALRELIO.Workflow.Process.Parsers.Operations
{
	public class BackOperationParser : TaskOperationParser
	{
		protected override object DoCreateObject()
		{
			return new BackOperation();
		}

		public BackOperation BackOperation
		{
			get { return (BackOperation)Object; }
		}
	}
}
