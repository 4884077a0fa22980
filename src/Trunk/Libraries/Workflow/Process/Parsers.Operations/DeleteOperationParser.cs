/*
 * Creates a DeleteOperation as the parsed object and exposes it through a typed property that
 * casts the base Object.
 */
using VALRELIO.Workflow.Process.Operations;
namespace VALRELIO.Workflow.Process.Parsers.Operations
{
	public class DeleteOperationParser : ProcessOperationParser
	{
		protected override object DoCreateObject()
		{
			return new DeleteOperation();
		}

		public DeleteOperation DeleteOperation
		{
			get { return (DeleteOperation) Object; }
		}
	}
}
