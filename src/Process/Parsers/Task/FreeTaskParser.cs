/*
 * Maps a FreeTask to and from XML. A ui child node is parsed into the task's existing UI object.
 * Parsed rule children are sorted by type into the advance, back and user rule lists.
 * Serialization writes the inherited task attributes, then the user, advance and back rules, then
 * the UI only when it is enabled. Clear empties all three lists and the UI so the parser's object
 * can be filled again.
 */
using System;

using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class FreeTaskParser : TaskUnitParser
    {
        protected override object DoCreateObject()
        {
            return new FreeTask();
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();            
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            if (node.GetName().Equals("ui"))
            {
                // The child parser writes into the task's own UI instance instead of producing a
                // new object.
                parser.Object = FreeTask.UI;
                return;
            }

            base.DoBeforeParseChildNode(node, parser);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();

            // These calls fix the output element order: user rules, then advance rules, then back
            // rules. Where each rule is stored on parse depends on its type, not on this order.
            DoSerializeList<Rule>(FreeTask.UserRules, "", true);
            DoSerializeList<Rule>(FreeTask.AdvanceRules, "", true);
            DoSerializeList<Rule>(FreeTask.BackRules, "", true);

            if (FreeTask.UI.Enabled)
            {
                DoSerializeObject(FreeTask.UI, "");
            }
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            object childObject = parser.Object;

            // The tests run in order and the first match wins, so an object matching more than one
            // rule type is added only to the first matching list. Anything unmatched goes to the
            // task-unit base handling.
            if (childObject is AdvanceRule)
            {
                FreeTask.AdvanceRules.Add((AdvanceRule)childObject);
                return;
            }
            if (childObject is BackRule)
            {
                FreeTask.BackRules.Add((BackRule)childObject);
                return;
            }
            if (childObject is UserRule)
            {
                FreeTask.UserRules.Add((UserRule)childObject);
                return;
            }

            base.DoAfterParseChildNode(node, parser);        
        }

        public override void Clear()
        {
            base.Clear();

            FreeTask.UserRules.Clear();
            FreeTask.AdvanceRules.Clear();
            FreeTask.BackRules.Clear();
            FreeTask.UI.Clear();
        }

        public FreeTask FreeTask
        {
            get
            {
                return (FreeTask)Object;
            }
        }
    }
}
