/*
 * Creates a PauseOperation as the parsed object and exposes it through a property that casts the
 * base Object.
 */
using VALRELIO.Workflow.Process.Operations;
namespace VALRELIO.Workflow.Process.Parsers.Operations
{
	public class PauseOperationParser : ProcessOperationParser
	{
		protected override object DoCreateObject()
		{
			return new PauseOperation();
		}

		public PauseOperation PauseOperation
		{
			get { return (PauseOperation)Object; }
		}
	}
}
