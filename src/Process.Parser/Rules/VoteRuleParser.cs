/*
 * Maps a vote rule: a Factory-created parser reads its Vote settings from the rule's own element,
 * and DoSerializeObject2 writes them back.
 */
using System;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    public class VoteRuleParser : RuleParser
    {
        protected override object DoCreateObject()
        {
            return new VoteRule();
        }

        public VoteRule VoteRule
        {
            get { return (VoteRule)_object; }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            IParser voteParser = Factory.CreateParser((object)VoteRule.Vote);
            // The vote parser's object is set to the rule's existing Vote before XMLToObject, so
            // that instance is filled.
            voteParser.Object = VoteRule.Vote;
            voteParser.XMLToObject(_content);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            DoSerializeObject2(VoteRule.Vote, "");
        }
    }
}
