/*
 * Creates a RefreshOperation as the parsed object and exposes it through a property that casts the
 * base Object.
 */
using VALRELIO.Workflow.Process.Operations;
namespace VALRELIO.Workflow.Process.Parsers.Operations
{
	public class RefreshOperationParser : ProcessOperationParser
	{
		protected override object DoCreateObject()
		{
			return new RefreshOperation();
		}

		public RefreshOperation RefreshOperation
		{
			get { return (RefreshOperation) Object; }
		}
	}
}
