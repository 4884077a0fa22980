/*
 * Parses and serializes a UserTask. The named child nodes ui, url and urlTemplate are redirected
 * into the task's existing UI, UI.URL and UI.Template objects. After any other child is parsed,
 * its object is sorted by rule type into one of six rule lists or handed to the task-unit base.
 * Serialization writes the six lists in a fixed order and then the UI if it is enabled. Clear
 * empties all of them so one parser can be reused.
 */
using System;

using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class UserTaskParser : TaskUnitParser
    {
        protected override object DoCreateObject()
        {
            return new UserTask();
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();            
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();

            // Output order is advance, back, user, notice, trans and CC. This differs from the
            // matching order on parse, which only decides the list each rule is stored in.
            DoSerializeList<Rule>(UserTask.AdvanceRules, "", true);
            DoSerializeList<Rule>(UserTask.BackRules, "", true);
            DoSerializeList<Rule>(UserTask.UserRules, "", true);
            DoSerializeList<Rule>(UserTask.NoticeRules, "", true);
            DoSerializeList<Rule>(UserTask.TransRules, "", true);
            DoSerializeList<Rule>(UserTask.CCRules, "", true);

            if (UserTask.UI.Enabled)
            {
                DoSerializeObject(UserTask.UI, "");
            }
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            // string.Equals here is exact and case-sensitive, so a node named UI or Url falls
            // through to the base instead.
            if (node.GetName().Equals("ui"))
            {
                parser.Object = UserTask.UI;
                return;
            }

            if (node.GetName().Equals("url"))
            {
                parser.Object = UserTask.UI.URL;
                return;
            }

            if (node.GetName().Equals("urlTemplate"))
            {
                parser.Object = UserTask.UI.Template;
                return;
            }

            base.DoBeforeParseChildNode(node, parser);
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            object childObject = parser.Object;

            // The else-if chain stops at the first matching type, so an object that fits several
            // rule types is stored once, in the earliest list checked. Only objects matching none
            // of them reach the base.
            if (childObject is AdvanceRule)
            {
                UserTask.AdvanceRules.Add((AdvanceRule)childObject);
            }
            else if (childObject is BackRule)
            {
                UserTask.BackRules.Add((BackRule)childObject);
            }
            else if (childObject is NoticeRule)
            {
                UserTask.NoticeRules.Add((NoticeRule)childObject);
            }
            else if (childObject is UserRule)
            {
                UserTask.UserRules.Add((UserRule)childObject);
            }
            else if (childObject is CCRule)
            {
                UserTask.CCRules.Add((CCRule)childObject);
            }
            else if (childObject is TransRule)
            {
                UserTask.TransRules.Add((TransRule)childObject);
            }

            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }

        public override void Clear()
        {
            base.Clear();

            UserTask.BackRules.Clear();
            UserTask.AdvanceRules.Clear();
            UserTask.UserRules.Clear();
            UserTask.NoticeRules.Clear();
            UserTask.TransRules.Clear();
            UserTask.CCRules.Clear();

            // The UI is reset together with the rule lists, so its URL and Template content from
            // an earlier parse does not carry over.
            UserTask.UI.Clear();
        }

        public UserTask UserTask
        {
            get
            {
                return (UserTask)Object;
            }
        }
    }
}
