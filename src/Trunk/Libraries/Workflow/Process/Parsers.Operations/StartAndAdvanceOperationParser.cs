/*
 * Creates a StartAndAdvanceOperation as the parsed object; its typed accessor is named
 * StartOperation but casts to StartAndAdvanceOperation.
 */
using VALRELIO.Workflow.Process.Operations;
namespace VALRELIO.Workflow.Process.Parsers.Operations
{
	public class StartAndAdvanceOperationParser : ProcessOperationParser
	{
		protected override object DoCreateObject()
		{
			return new StartAndAdvanceOperation();
		}

		public StartAndAdvanceOperation StartOperation
		{
			get { return (StartAndAdvanceOperation)Object; }
		}
	}
}
