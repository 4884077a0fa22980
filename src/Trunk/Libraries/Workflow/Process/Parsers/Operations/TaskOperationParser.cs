/*
 * Maps a TaskOperation's UnitCode, Remark and Result to the unitCode, remark and result
 * attributes, running the base class's attribute work first in both directions. Subclasses only
 * create the concrete operation.
 */
using VALRELIO.Workflow.Process.Operations;
namespace VALRELIO.Workflow.Process.Parsers.Operations
{
	public abstract class TaskOperationParser : ProcessOperationParser
	{
		public TaskOperation TaskOperation
		{
			get { return (TaskOperation) Object; }
		}

		protected override void DoParseAttribute()
		{
			base.DoParseAttribute();
			// Every attribute is read with an empty-string default, and the same default is passed
			// on write.
			TaskOperation.UnitCode = _content.GetAttributeStringValue("unitCode", "");
			TaskOperation.Remark   = _content.GetAttributeStringValue("remark", "");
			TaskOperation.Result   = _content.GetAttributeStringValue("result", "");
		}

		protected override void DoSerialize()
		{
			base.DoSerialize();
			_content.SetAttributeStringValue("unitCode", TaskOperation.UnitCode, "");
			_content.SetAttributeStringValue("remark", TaskOperation.Remark, "");
			_content.SetAttributeStringValue("result", TaskOperation.Result, "");
		}
	}
}
