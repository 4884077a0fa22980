/*
 * Reads and writes a SequenceFlow. Parsing adds a priority attribute to the inherited attributes
 * and routes a condition child node into the flow's existing Condition object. Serializing writes
 * the priority with default 0, and writes the condition only when it is enabled. Clear resets the
 * inherited state and then the condition.
 */
using System;


namespace VALRELIO.Workflow.Process.Parsers
{
    public class SequenceFlowParser : TransiactionParser
    {
        protected override object DoCreateObject()
        {
            return new SequenceFlow();
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();

            // A missing priority attribute gives 0, the same default that DoSerialize passes, so a
            // flow with priority 0 round-trips to the same attribute set.
            SequenceFlow.Priority = _content.GetAttributeIntValue("priority", 0);
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            if (node.GetName().Equals("condition"))
            {
                // Assigning the flow's own Condition as the child parser's object makes the child
                // fill that instance in place. The early return keeps this node away from the base
                // handling.
                parser.Object = SequenceFlow.Condition;
                return;
            }         

            base.DoBeforeParseChildNode(node, parser);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();

            _content.SetAttributeIntValue("priority", SequenceFlow.Priority, 0);

            if (SequenceFlow.Condition.Enabled)
            {
                DoSerializeObject(SequenceFlow.Condition, "condition");
            }
        }

        public override void Clear()
        {
            base.Clear();

            SequenceFlow.Condition.Clear();
        }
  

        public SequenceFlow SequenceFlow
        {
            get
            {
                return (SequenceFlow)_object;
            }
        }
    }
}
