/*
 * Maps an approval rule by giving its Approval settings to a Factory-created parser that reads the
 * rule's own element.
 */
using System;
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    public class ApprovalRuleParser : RuleParser
    {
        protected override object DoCreateObject()
        {
            return new ApprovalRule();
        }

        public ApprovalRule ApprovalRule
        {
            get { return (ApprovalRule)_object; }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            IParser approvalParser = Factory.CreateParser((object)ApprovalRule.Approval);
            // The parser's object is set to the rule's existing Approval before XMLToObject, so
            // that instance is filled in.
            approvalParser.Object = ApprovalRule.Approval;
            approvalParser.XMLToObject(_content);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            DoSerializeObject2(ApprovalRule.Approval, "");
        }
    }
}
