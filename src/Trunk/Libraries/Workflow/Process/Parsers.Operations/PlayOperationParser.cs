/*
 * Creates a PlayOperation as the parsed object; the typed property casts the base Object to
 * PlayOperation.
 */
using VALRELIO.Workflow.Process.Operations;
namespace VALRELIO.Workflow.Process.Parsers.Operations
{
	public class PlayOperationParser : ProcessOperationParser
	{
		protected override object DoCreateObject()
		{
			return new PlayOperation();
		}

		public PlayOperation PlayOperation
		{
			get { return (PlayOperation)Object; }
		}
	}
}
