/*
 * Extends user-task parsing for an ApprovalTask. ApprovalRule children go to ApprovalRules before
 * the user-task rule sorting runs. Serialization appends those rules after all user-task output,
 * and Clear also empties the approval list.
 */
using System;

using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class ApprovalTaskParser : UserTaskParser
    {
        protected override object DoCreateObject()
        {
            return new ApprovalTask();
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();            
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();

            DoSerializeList<Rule>(ApprovalTask.ApprovalRules, "", true);
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Because this test runs before the base call, an ApprovalRule that would also match a
            // user-task rule type is stored only here.
            if (parser.Object is ApprovalRule)
            {
                ApprovalTask.ApprovalRules.Add((ApprovalRule)parser.Object);
                return;
            }

            base.DoAfterParseChildNode(node, parser);
        }        

        public override void Clear()
        {
            base.Clear();            

            // Runs after the inherited Clear, so every user-task list and the UI are reset first.
            ApprovalTask.ApprovalRules.Clear();            
        }

        public ApprovalTask ApprovalTask
        {
            get
            {
                return (ApprovalTask)_object;
            }
        }
    }
}
