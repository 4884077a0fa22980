/*
 * Parses and serializes a Subscriber. It adds a ref attribute, empty when absent, to the listener
 * attributes, and stores a ProcessOperation child as the subscriber's Operation. Serialization
 * writes ref and then the operation, if there is one.
 */
using System;

using VALRELIO.Workflow.Process.Operations;

namespace VALRELIO.Workflow.Process.Parsers
{
    public class SubscriberParser : ListenerParser
    {
        protected override object DoCreateObject()
        {
            return new Subscriber();
        }
        
        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            object childObject = parser.Object;

            if (childObject is ProcessOperation)
            {
                // A later operation child overwrites an earlier one. Child objects of any other
                // type fall through to the listener handling.
                Subscriber.Operation = (ProcessOperation)childObject;
                return;
            }
           
            base.DoAfterParseChildNode(node, parser);
        }
        
        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();

            Subscriber.Ref = _content.GetAttributeStringValue("ref", "");
         
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();

            _content.SetAttributeStringValue("ref", Subscriber.Ref, "");

            if (Subscriber.Operation == null)
            {
                // With no operation, only the attributes are written.
                return;
            }

            DoSerializeObject(Subscriber.Operation, "");
        }

        public Subscriber Subscriber
        {
            get
            {
                return (Subscriber)Object;
            }
        }
    }
}
