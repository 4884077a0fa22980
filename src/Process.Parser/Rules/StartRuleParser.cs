/*
 * Maps a start rule to XML. Attribute parsing reads an inline priority. Child elements supply
 * topics and content expressions, a calendar, process-instance attributes, urgers and a predefined
 * section. Calendar, predefined and priority children fill the rule's existing members. The other
 * children are built by their own parsers and appended. Clear resets the priority and the urger
 * list after the base reset. CallActivityRuleParser builds on this class.
 */
using System;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    public class StartRuleParser : RuleParser
    {
        protected override object DoCreateObject()
        {
            return new StartRule();
        }

        public StartRule StartRule
        {
            get { return (StartRule)this.Object; }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            StartRule.Priority.Value = _content.GetAttributeStringValue("priority", "");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            DoSerializeDinctionary(StartRule.Topics.Values, "topics");
            DoSerializeDinctionary(StartRule.Content.Values, "content");
            if (StartRule.Priority.Enabled)
            {
                DoSerializeObject(StartRule.Priority, "priority");
            }
            if (StartRule.Calendar.Enabled)
            {
                DoSerializeObject(StartRule.Calendar, "");
            }
            DoSerializeDinctionary(StartRule.PIAttributes, "");
            DoSerializeList(StartRule.Urgers, "urger");
            if (StartRule.Predefined.Enabled)
            {
                DoSerializeObject(StartRule.Predefined, "predefined");
            }
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            // The calendar is matched by parser type, ahead of the element-name checks.
            if (parser is CalendarParser)
            {
                parser.Object = StartRule.Calendar; return;
            }
            if (node.GetName().Equals("predefined"))
            {
                parser.Object = StartRule.Predefined; return;
            }
            if (node.GetName().Equals("priority"))
            {
                parser.Object = StartRule.Priority; return;
            }
            base.DoBeforeParseChildNode(node, parser);
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // TaskAttribute children are matched by object type first, so they go to the PI
            // attributes whatever their element name. The topics, content and urger casts below
            // are unchecked.
            if (parser.Object is TaskAttribute)
            {
                StartRule.AddPIAttribute((TaskAttribute)parser.Object); return;
            }
            if (node.GetName().Equals("topics"))
            {
                StartRule.Topics.AddObject((Expression)parser.Object); return;
            }
            if (node.GetName().Equals("content"))
            {
                StartRule.Content.AddObject((Expression)parser.Object); return;
            }
            if (node.GetName().Equals("urger"))
            {
                StartRule.Urgers.Add((Executor)parser.Object ); return;
            }
            base.DoAfterParseChildNode(node, parser);
        }

        public override void Clear()
        {
            base.Clear();
            // Only the priority and the urgers are reset here. Topics, content, calendar, PI
            // attributes and the predefined section are not touched by this override.
            StartRule.Priority.Clear();
            StartRule.Urgers.Clear();
        }

        public override void Init()
        {
            // Adds nothing beyond the base Init.
            base.Init();
        }

    }
}
