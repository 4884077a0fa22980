/*
 * Parses a Trigger. TriggerRule children are appended to TriggerRules, and other children go to
 * the BaseTriggerParser handling. Serialization writes the inherited content followed by the
 * trigger rules. Clear empties the rule list so a reused parser starts without earlier rules.
 */
using System;

using VALRELIO.Workflow.Process.Parsers.Common;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Process.Parsers
{
    public class TriggerParser : BaseTriggerParser
    {
        protected override object DoCreateObject()
        {
            return new Trigger();
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();

            DoSerializeList<Rule>(Trigger.TriggerRules, "", true);            
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();


        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            object childObject = parser.Object;

            if (childObject is TriggerRule)
            {
                // Each parsed TriggerRule is appended, so rules keep the order in which they were
                // parsed, and repeats are kept.
                Trigger.TriggerRules.Add((TriggerRule)childObject);
                return;
            }

            base.DoAfterParseChildNode(node, parser);
        }        

        public override void Clear()
        {
            base.Clear();

            Trigger.TriggerRules.Clear();            
        }
       

        public Trigger Trigger
        {
            get
            {
                return (Trigger)Object;
            }
        }
    }
}
