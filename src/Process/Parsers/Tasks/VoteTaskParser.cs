/*
 * Adds vote rules to user-task parsing for a VoteTask. VoteRule children go to VoteRules before
 * the user-task sorting runs. Serialization appends them after the user-task output, and Clear
 * empties them after the inherited lists and UI.
 */
using System;

using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class VoteTaskParser : UserTaskParser
    {
        protected override object DoCreateObject()
        {
            return new VoteTask();
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();            
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();

            DoSerializeList<Rule>(VoteTask.VoteRules, "", true);         
        }       

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Tested before delegating, so a VoteRule never reaches the user-task type chain even
            // if it also matches one of those rule types.
            if (parser.Object is VoteRule)
            {
                VoteTask.VoteRules.Add((VoteRule)parser.Object);
                return;
            }

            base.DoAfterParseChildNode(node, parser);
        }        

        public VoteTask VoteTask
        {
            get
            {
                return (VoteTask)_object;
            }
        }

        public override void Clear()
        {
            base.Clear();

            VoteTask.VoteRules.Clear();            
        }
    }
}
