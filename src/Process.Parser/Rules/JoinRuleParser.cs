/*
 * Maps a join rule and its flows to XML, in the same way as the fork parsers. JoinRuleParser
 * handles the mode, a cancelParallel flag and the flow list. JoinFlowParser handles each flow's
 * must and controller flags and its unitRef. The flow's unit is written as a code and resolved
 * only in Init, by a lookup in the owning process, not during attribute parsing.
 */
using System;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
	public class JoinFlowParser : ParserImpl
	{
		protected override object DoCreateObject()
		{
			return new JoinFlow();
		}

		public JoinFlow JoinFlow
		{
			get { return (JoinFlow)_object; }
		}

		protected override void DoParseAttribute()
		{
			JoinFlow.Must = _content.GetAttributeBoolValue("must", JoinFlow.Must);
			JoinFlow.Controller = _content.GetAttributeBoolValue("controller", JoinFlow.Controller);
		}

		protected override void DoSerialize()
		{
			base.DoSerialize();
			// A flow with no unit writes no unitRef attribute.
			if (JoinFlow.Unit != null)
			{
				_content.SetAttributeStringValue("unitRef", JoinFlow.Unit.Code, "");
			}
			_content.SetAttributeBoolValue("must", JoinFlow.Must, true);
			_content.SetAttributeBoolValue("controller", JoinFlow.Controller, false);

		}

		public override void Init()
		{
			base.Init();
			string code = _content.GetAttributeStringValue("unitRef", "");
			// The lookup result is assigned as-is, replacing any earlier unit on the flow.
			JoinFlow.Unit = this.Process.TryGetUnitByID(code);
		}
	}
    public class JoinRuleParser : RuleParser
    {
        protected override object DoCreateObject()
        {
            return new JoinRule();
        }

        public JoinRule JoinRule
        {
            get { return (JoinRule)Object; }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            JoinRule.Mode = _content.GetAttributeStringValue("mode", JoinRule.Mode);
            JoinRule.CancelParallel = _content.GetAttributeBoolValue("cancelParallel", JoinRule.CancelParallel);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("mode", JoinRule.Mode, "");
            _content.SetAttributeBoolValue("cancelParallel", JoinRule.CancelParallel, false);
            DoSerializeList(JoinRule.Flows, "");
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Any child whose parser produced a JoinFlow is appended in document order, whatever
            // its element name.
            if (parser.Object is JoinFlow)
            {
                JoinRule.Flows.Add((JoinFlow)parser.Object);
                return;
            }
            base.DoAfterParseChildNode(node, parser);
        }
    }
}
