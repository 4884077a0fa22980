/*
 * Provides the shared XML mapping for user-facing rules and their calendars. BaseUserRuleParser
 * handles executor count, priority, topics, content, task attributes, executors, executor ranges,
 * tips, UI and operates. BaseUserRuleParser2 adds execute and preempt modes, a finish rate and a
 * calendar, and each override calls base first so the layers build up. Before-hooks hand existing
 * members to child parsers to be filled in place. After-hooks append newly built child objects to
 * the rule's lists and collections. CalendarParser maps the calendar's mode, day and hour counts,
 * and its optional limit and warning sections.
 */
using System;
using System.Diagnostics;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Parsers.Common;

namespace VALRELIO.Workflow.Process.Parsers.Rules
{
    /// <summary>
    /// Declares no DoCreateObject of its own. The cast in BaseUserRule requires the parsed object
    /// to be a BaseUserRule.
    /// </summary>
    public abstract class BaseUserRuleParser : RuleParser
    {
        public BaseUserRule BaseUserRule
        {
            get { return (BaseUserRule)_object; }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            BaseUserRule.ExecutorCount = _content.GetAttributeIntValue("executorCount", BaseUserRule.ExecutorCount);
            // Priority is set through Value on the existing object, with an empty default rather
            // than the current value. This lets a priority child handled in DoBeforeParseChildNode
            // fill the same instance.
            BaseUserRule.Priority.Value = _content.GetAttributeStringValue("priority", "");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeIntValue("executorCount", BaseUserRule.ExecutorCount, 0);

            // Topics and content are written as one element per stored value. Priority, tips and
            // UI are written only when enabled.
            DoSerializeDinctionary(BaseUserRule.Topics.Values, "topics");
            DoSerializeDinctionary(BaseUserRule.Content.Values, "content");
            if (BaseUserRule.Priority.Enabled)
            {
                DoSerializeObject(BaseUserRule.Priority, "priority");
            }
            DoSerializeDinctionary(BaseUserRule.TaskAttributes, "");

            DoSerializeList(BaseUserRule.Executors, "executor");
            DoSerializeList(BaseUserRule.ExecutorRanges, "executorRange");
            if (BaseUserRule.Tips.Enabled)
            {
                DoSerializeObject(BaseUserRule.Tips, "tips");
            }
            if (BaseUserRule.UI.Enabled)
            {
                DoSerializeObject(BaseUserRule.UI, "");
            }
            DoSerializeList(BaseUserRule.Operates, "");
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            // UI children are recognised by parser type rather than element name, so whichever
            // element is parsed by a UIParser receives the rule's UI object.
            if (parser is UIParser)
            {
                parser.Object = BaseUserRule.UI; return;
            }
            if (node.GetName().Equals("priority"))
            {
                parser.Object = BaseUserRule.Priority; return;
            }
            if (node.GetName().Equals("tips"))
            {
                parser.Object = BaseUserRule.Tips; return;
            }
            base.DoBeforeParseChildNode(node, parser);
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Each name branch casts without a type test, so a child whose parser yields another
            // type throws InvalidCastException. Executor and executorRange children are both
            // Executor objects, told apart only by element name.
            if (node.GetName().Equals("operate"))
            {
                BaseUserRule.Operates.Add((Operate)parser.Object);
                return;
            }
            if (node.GetName().Equals("executor"))
            {
                BaseUserRule.Executors.Add((Executor)parser.Object); return;
            }
            if (node.GetName().Equals("executorRange"))
            {
                BaseUserRule.ExecutorRanges.Add((Executor)parser.Object); return;
            }
            if (node.GetName().Equals("topics"))
            {
                BaseUserRule.Topics.AddObject((Expression)parser.Object); return;
            }
            if (node.GetName().Equals("content"))
            {
                BaseUserRule.Content.AddObject((Expression)parser.Object); return;
            }
            // Task attributes are matched by parser type, but only after the name checks, so an
            // element with one of the names above is claimed first.
            if (parser is TaskAttriuteParser)
            {
                BaseUserRule.AddTaskAttribute((TaskAttribute)parser.Object); return;
            }
            base.DoAfterParseChildNode(node, parser);
        }
    }

    /// <summary>
    /// Adds execute and preempt modes, a finish rate and a calendar. The BaseUserRule2 cast
    /// requires the parsed object to be a BaseUserRule2.
    /// </summary>
    public abstract class BaseUserRuleParser2 : BaseUserRuleParser
    {
        public BaseUserRule2 BaseUserRule2
        {
            get { return (BaseUserRule2)_object; }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            BaseUserRule2.ExecuteMode = _content.GetAttributeStringValue("executeMode", BaseUserRule2.ExecuteMode);
            BaseUserRule2.PreemptMode = _content.GetAttributeStringValue("preemptMode", BaseUserRule2.PreemptMode);
            // finishRate is read with the current FinishRage as its default, while serialization
            // passes 100 as the default argument.
            BaseUserRule2.FinishRage = _content.GetAttributeIntValue("finishRate", BaseUserRule2.FinishRage);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("executeMode", BaseUserRule2.ExecuteMode, "");
            _content.SetAttributeStringValue("preemptMode", BaseUserRule2.PreemptMode, "");
            _content.SetAttributeIntValue("finishRate", BaseUserRule2.FinishRage, 100);

            // The calendar is written only when it has a limit or a warning, checked through
            // HaveLimit and HaveWarning rather than an Enabled flag.
            if (BaseUserRule2.Calendar.HaveLimit || BaseUserRule2.Calendar.HaveWarning)
            {
                DoSerializeObject(BaseUserRule2.Calendar, "");
            }
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            if (parser is CalendarParser)
            {
                parser.Object = BaseUserRule2.Calendar; return;
            }
            base.DoBeforeParseChildNode(node, parser);
        }
    }

    /// <summary>
    /// DoParseAttribute does not call base, and every attribute uses a fixed default: an empty mode
    /// and zero counts. A missing attribute therefore overwrites any preset calendar value.
    /// </summary>
    public class CalendarParser : ParserImpl
    {
        protected override object DoCreateObject()
        {
            return new Calendar();
        }

        public Calendar Calendar
        {
            get { return (Calendar)this.Object; }
        }

        protected override void DoParseAttribute()
        {
            Calendar.Mode = _content.GetAttributeStringValue("mode", "");
            Calendar.LimitDay = _content.GetAttributeIntValue("limitDay", 0);
            Calendar.LimitHour = _content.GetAttributeIntValue("limitHour", 0);
            Calendar.WarningDay = _content.GetAttributeIntValue("warningDay", 0);
            Calendar.WarningHour = _content.GetAttributeIntValue("warningHour", 0);
        }

        /// <summary>
        /// The limit and warning sections are written only when enabled, under the element names
        /// that DoBeforeParseChildNode routes back to the same members on read.
        /// </summary>
        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("mode", Calendar.Mode, "");
            _content.SetAttributeIntValue("limitDay", Calendar.LimitDay, 0);
            _content.SetAttributeIntValue("limitHour", Calendar.LimitHour, 0);
            _content.SetAttributeIntValue("warningDay", Calendar.WarningDay, 0);
            _content.SetAttributeIntValue("warningHour", Calendar.WarningHour, 0);

            if (Calendar.Limit.Enabled)
            {
                DoSerializeObject(Calendar.Limit, "limit");
            }
            if (Calendar.Warning.Enabled)
            {
                DoSerializeObject(Calendar.Warning, "warning");
            }
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            if (node.GetName().Equals("limit"))
            {
                parser.Object = Calendar.Limit; return;
            }
            if (node.GetName().Equals("warning"))
            {
                parser.Object = Calendar.Warning; return;
            }
            base.DoBeforeParseChildNode(node, parser);
        }
    }
}
