/*
 * Shared parsing for handlers that carry a list of rules. Every child whose parsed object is a
 * Rule is appended to RuleHandler.Rules, regardless of its tag. Serialization writes that list
 * after the base content.
 */
using System;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Parsers.Handlers
{
    public abstract class RuleHandlerParser :HandlerParser
    {
        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            if (parser.Object is Rule)
            {
                ((RuleHandler)_object).Rules.Add((Rule)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            DoSerializeList<Rule>(RuleHandler.Rules, "", false);
        }

        /// <summary>
        /// Clear empties the rule list on top of the base reset.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            RuleHandler.Rules.Clear();
        }

        public RuleHandler RuleHandler
        {
            get { return (RuleHandler)_object; }
        }

        protected RuleHandlerParser()
        {
        }

    }
}
