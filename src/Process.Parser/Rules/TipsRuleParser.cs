/*
 * Maps a tips rule through BaseUserRuleParser and adds a createTask flag. The flag is read with
 * the current value as default and written with true as the default argument.
 */
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
	public class TipsRuleParser : BaseUserRuleParser
	{
		protected override object DoCreateObject()
		{
			return new TipsRule();
		}

		public TipsRule TipsRule
		{
			get { return (TipsRule)_object; }
		}

		protected override void DoParseAttribute()
		{
			base.DoParseAttribute();
			TipsRule.CreateTask = _content.GetAttributeBoolValue("createTask", TipsRule.CreateTask);
		}

		protected override void DoSerialize()
		{
			base.DoSerialize();
			_content.SetAttributeBoolValue("createTask", TipsRule.CreateTask, true);
		}
	}
}
