/*
 * Creates a TransOperation as the parsed object, inheriting the unitCode, remark and result
 * attribute mapping from TaskOperationParser.
 */
using VALRELIO.Workflow.Process.Operations;
namespace VALRELIO.Workflow.Process.Parsers.Operations
{
	public class TransOperationParser : TaskOperationParser
	{
		protected override object DoCreateObject()
		{
			return new TransOperation();
		}

		public TransOperation TransOperation
		{
			get { return (TransOperation)Object; }
		}
	}
}
