/*
 * Maps an advance rule to and from XML. Attribute parsing reads the parallel-handling flags,
 * cacheControl, force and an inline condition. Serialization writes those back, plus the
 * condition, the error messages and whichever of the adhoc, jump and predefined sections are
 * enabled. During child parsing, the before-hook hands the child parser the rule's own existing
 * condition or section object, so it is filled in place. The after-hook collects error-message
 * expressions. The AdvanceRule property casts the shared object and throws InvalidCastException if
 * that object is not an AdvanceRule.
 */
using System;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Parsers.Common;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    public class AdvanceRuleParser : RuleParser
    {
        protected override object DoCreateObject()
        {
            return new AdvanceRule();
        }

        public AdvanceRule AdvanceRule
        {
            get { return (AdvanceRule)_object; }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            // Each flag passes the rule's current value as the default argument, so a preset value
            // stays when the element lacks the attribute.
            AdvanceRule.WaitParallel = _content.GetAttributeBoolValue("waitParallel", AdvanceRule.WaitParallel);
            AdvanceRule.JoinParallel = _content.GetAttributeBoolValue("joinParallel", AdvanceRule.JoinParallel);
            AdvanceRule.CancelParallel = _content.GetAttributeBoolValue("cancelParallel", AdvanceRule.CancelParallel);

            AdvanceRule.CacheControl = _content.GetAttributeBoolValue("cacheControl", AdvanceRule.CacheControl);
            AdvanceRule.Force = _content.GetAttributeBoolValue("force", AdvanceRule.Force);
            // The condition is written through Value rather than replaced. This keeps the same
            // instance that DoBeforeParseChildNode gives to an advanceCondition child parser. The
            // default here is empty, not the current value.
            AdvanceRule.AdvanceCondition.Value = _content.GetAttributeStringValue("advanceCondition", "");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeBoolValue("waitParallel", AdvanceRule.WaitParallel, false);
            _content.SetAttributeBoolValue("joinParallel", AdvanceRule.JoinParallel, false);
            _content.SetAttributeBoolValue("cancelParallel", AdvanceRule.CancelParallel, false);
            _content.SetAttributeBoolValue("cacheControl", AdvanceRule.CacheControl, false);
            _content.SetAttributeBoolValue("force", AdvanceRule.Force, false);
            DoSerializeObject(AdvanceRule.AdvanceCondition, "advanceCondition");

            // Only the Values of the error-message collection are serialized, each as an
            // errorMessage element.
            DoSerializeDinctionary(AdvanceRule.ErrorMessages.Values, "errorMessage");

            // Sections whose Enabled is false are left out of the output.
            if (AdvanceRule.Adhoc.Enabled)
            {
                DoSerializeObject(AdvanceRule.Adhoc, "adhoc");
            }
            if (AdvanceRule.Jump.Enabled)
            {
                DoSerializeObject(AdvanceRule.Jump, "jump");
            }
            if (AdvanceRule.Predefined.Enabled)
            {
                DoSerializeObject(AdvanceRule.Predefined, "predefined");
            }
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            // string.Equals compares ordinally and case-sensitively, so element names must match
            // exactly.
            if (node.GetName().Equals("advanceCondition"))
            {
                parser.Object = AdvanceRule.AdvanceCondition;
                return;
            }
            if (node.GetName().Equals("adhoc"))
            {
                parser.Object = AdvanceRule.Adhoc;
                return;
            }
            if (node.GetName().Equals("jump"))
            {
                parser.Object = AdvanceRule.Jump;
                return;
            }
            if (node.GetName().Equals("predefined"))
            {
                parser.Object = AdvanceRule.Predefined;
                return;
            }
            base.DoBeforeParseChildNode(node, parser);
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // The object type and the element name must both match; any other child is passed to
            // the base handler.
            if (parser.Object is Expression && node.GetName().Equals("errorMessage"))
            {
                AdvanceRule.AddErrorMessage((Expression)parser.Object);
                return;
            }

            base.DoAfterParseChildNode(node, parser);
        }
    }
}
