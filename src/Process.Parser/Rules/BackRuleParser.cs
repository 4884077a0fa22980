/*
 * Maps a back rule to and from XML. Attributes carry the follow-up advance mode, target range,
 * parallel flags, tips, force and an inline back condition. Serialization also writes the target
 * units as a semicolon-joined code list, plus the condition and the error messages. Target units
 * are not resolved during attribute parsing. Instead, Init reads the toUnits list and looks each
 * code up in the owning process. The before-hook gives a backCondition child the rule's existing
 * condition, and the after-hook treats every errorMessage child as an expression.
 */
using System;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    public class BackRuleParser : RuleParser
    {
        protected override object DoCreateObject()
        {
            return new BackRule();
        }

        public BackRule BackRule
        {
            get { return (BackRule)this.Object; }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();

            BackRule.ThenAdvanceMode = _content.GetAttributeStringValue("advanceTo", BackRule.ThenAdvanceMode);

            BackRule.ToRange = _content.GetAttributeStringValue("toRange", "");

            BackRule.FillParallel = _content.GetAttributeBoolValue("fillParallel", BackRule.FillParallel);
            BackRule.CancelParallel = _content.GetAttributeBoolValue("cancelParallel", BackRule.CancelParallel);
            BackRule.CacheControl = _content.GetAttributeBoolValue("cacheControl", BackRule.CacheControl);
            BackRule.Tips = _content.GetAttributeStringValue("tips", "");
            BackRule.Force = _content.GetAttributeBoolValue("force", BackRule.Force);
            BackRule.BackCondition.Value = _content.GetAttributeStringValue("backCondition", "");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("advanceTo", BackRule.ThenAdvanceMode, "");
            _content.SetAttributeStringValue("toRange", BackRule.ToRange, "");
            _content.SetAttributeBoolValue("fillParallel", BackRule.FillParallel, false);
            _content.SetAttributeBoolValue("cancelParallel", BackRule.CancelParallel, false);
            _content.SetAttributeBoolValue("cacheControl", BackRule.CacheControl, false);
            _content.SetAttributeStringValue("tips", BackRule.Tips, "");
            _content.SetAttributeBoolValue("force", BackRule.Force, true);

            // Each code is prefixed with a semicolon, so units with codes A and B give ";A;B", and
            // an empty list gives "".
            string codes = "";
            for (int i = 0; i < BackRule.ToUnits.Count; i++)
            {
                codes += ";" + BackRule.ToUnits[i].Code;
            }
            _content.SetAttributeStringValue("toUnits", codes, "");

            DoSerializeObject(BackRule.BackCondition, "backCondition");

            DoSerializeDinctionary(BackRule.ErrorMessages.Values, "errorMessage");
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            if (node.GetName().Equals("backCondition"))
            {
                parser.Object = BackRule.BackCondition; return;
            }
            base.DoBeforeParseChildNode(node, parser);
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            if (node.GetName().Equals("errorMessage"))
            {
                // The cast is unchecked, so an errorMessage child whose parser produced anything
                // other than an Expression throws InvalidCastException here.
                BackRule.AddErrorMessage((Expression)parser.Object); return;
            }
            base.DoAfterParseChildNode(node, parser);
        }

        public override void Init()
        {
            base.Init();
            string codes = _content.GetAttributeStringValue("toUnits", "");
            // A missing or empty toUnits attribute leaves ToUnits unchanged.
            if (string.IsNullOrEmpty(codes)) { return; }
            string[] units = codes.Split(new char[] { ';' });
            for (int i = 0; i < units.Length; i++)
            {
                // Splitting ";A;B" gives "", "A" and "B". The leading empty entry from the
                // serializer's prefix is skipped, as is any entry from doubled separators.
                if (units[i] == "") { continue; }
                Unit unit = this.Process.TryGetUnitByID(units[i]);
                // Codes the process cannot resolve are dropped. Unlike in UnitsRefParser,
                // duplicates are not filtered, so ";A;A" adds unit A twice.
                if (unit != null)
                {
                    BackRule.ToUnits.Add(unit);
                }
            }
        }
    }
}
