/*
 * Extends BaseTriggerParser with a list of trigger rules. Children whose object is a TriggerRule
 * are added to TriggerRules, and any other child goes to the base. Serialization writes the list
 * after the base content, and Clear empties it.
 */
using System;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers.Common
{
    #region TriggerParser
    public class TriggerParser : BaseTriggerParser
    {
        #region Override Methods
        protected override object DoCreateObject()
        {
            return new Trigger();
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            DoSerializeList<Rules.Rule>(Trigger.TriggerRules);
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            object o = parser.Object;
            // Only TriggerRule objects are kept here; any other Rule subtype falls through to the
            // base.
            if (o is Rules.TriggerRule)
            {
                Trigger.TriggerRules.Add((Rules.TriggerRule)o);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }

        public override void Clear()
        {
            base.Clear();
            Trigger.TriggerRules.Clear();
        }
        #endregion

        #region Properties
        public Trigger Trigger
        {
            get { return (Trigger)Object; }
        }
        #endregion
    }
    #endregion
}
