/*
 * Creates a SignalOperation as the parsed object and exposes it through a property that casts the
 * base Object.
 */
using VALRELIO.Workflow.Process.Operations;
namespace VALRELIO.Workflow.Process.Parsers.Operations
{
	public class SignalOperationParser : ProcessOperationParser
	{
		protected override object DoCreateObject()
		{
			return new SignalOperation();
		}

		public SignalOperation SignalOperation
		{
			get { return (SignalOperation)Object; }
		}
	}
}
