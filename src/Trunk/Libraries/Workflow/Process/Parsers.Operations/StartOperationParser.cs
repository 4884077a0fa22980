/*
 * Creates a StartOperation as the parsed object and exposes it through a property that casts the
 * base Object.
 */
using VALRELIO.Workflow.Process.Operations;
namespace VALRELIO.Workflow.Process.Parsers.Operations
{
	public class StartOperationParser : ProcessOperationParser
	{
		protected override object DoCreateObject()
		{
			return new StartOperation();
		}

		public StartOperation StartOperation
		{
			get { return (StartOperation)Object; }
		}
	}
}
