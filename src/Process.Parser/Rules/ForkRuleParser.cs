/*
 * Maps a fork rule and its flows to XML. ForkRuleParser reads and writes the rule's mode,
 * serializes the flow list and collects every child whose parser yields a ForkFlow. ForkFlowParser
 * maps each flow's must flag and stores its unit as a unitRef code, which Init resolves through
 * the owning process.
 */
using System;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
	public class ForkFlowParser : ParserImpl
	{
		protected override object DoCreateObject()
		{
			return new ForkFlow();
		}

		public ForkFlow ForkFlow
		{
			get { return (ForkFlow)_object; }
		}

		protected override void DoParseAttribute()
		{
			ForkFlow.Must = _content.GetAttributeBoolValue("must", ForkFlow.Must);
		}

		protected override void DoSerialize()
		{
			base.DoSerialize();
			_content.SetAttributeBoolValue("must", ForkFlow.Must, true);
			// A flow with no unit writes no unitRef attribute.
			if (ForkFlow.Unit != null)
			{
				_content.SetAttributeStringValue("unitRef", ForkFlow.Unit.Code, "");
			}
		}

		public override void Init()
		{
			base.Init();
			string code = _content.GetAttributeStringValue("unitRef", "");
			// The lookup result is assigned as-is, replacing any unit already set on the flow.
			ForkFlow.Unit = this.Process.TryGetUnitByID(code);
		}
	}
    public class ForkRuleParser : RuleParser
    {
        protected override object DoCreateObject()
        {
            return new ForkRule();
        }

        public ForkRule ForkRule
        {
            get { return (ForkRule)Object; }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            ForkRule.Mode = _content.GetAttributeStringValue("mode", ForkRule.Mode);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("mode", ForkRule.Mode, "");
            DoSerializeList(ForkRule.Flows, "");
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Flows are matched by the produced object's type rather than element name, and are
            // appended in document order.
            if (parser.Object is ForkFlow)
            {
                ForkRule.Flows.Add((ForkFlow)parser.Object); return;
            }
            base.DoAfterParseChildNode(node, parser);
        }
    }
}
