/*
 * Creates a ScriptOperation and maps its Expression2 to and from the expr attribute, after the
 * base attributes in both reading and writing.
 */
using VALRELIO.Workflow.Process.Operations;
namespace VALRELIO.Workflow.Process.Parsers.Operations
{
	public class ScriptOperationParser : ProcessOperationParser
    {
		protected override object DoCreateObject()
		{
			return new ScriptOperation();
		}

		public ScriptOperation ScriptOperation
		{
			get { return (ScriptOperation)Object; }
		}

		protected override void DoParseAttribute()
		{
			base.DoParseAttribute();
			// The expr attribute is read and written with the same empty default.
			ScriptOperation.Expression2 = _content.GetAttributeStringValue("expr", "");
		}

		protected override void DoSerialize()
		{
			base.DoSerialize();
			_content.SetAttributeStringValue("expr", ScriptOperation.Expression2, "");
		}
	}
}
