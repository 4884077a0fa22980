/*
 * Maps the fields that every process node shares between XML and a Node: the id, activitycode and
 * description attributes, and child elements for names, attributes, properties, listeners,
 * entities, subscribers and triggers. Parsed children are routed by their object type to the
 * matching Add method on the node. Clear empties those same collections.
 */
using System;

namespace VALRELIO.Workflow.Process.Parsers
{
    public abstract class NodeParser : ParserImpl
    {
        public Node Node
        {
            get
            {
                return (Node)_object;
            }
        }

        protected override void DoParseAttribute()
        {
            // A missing attribute becomes an empty string, not null.
            Node.Code = _content.GetAttributeStringValue("id","");
            Node.ActivityCode = _content.GetAttributeStringValue("activitycode", "");
            Node.Description = _content.GetAttributeStringValue("description", "");
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            Object _obj = parser.Object;
            // The checks run in this order and the first matching type wins. Anything else goes to
            // the inherited hook, which does nothing in ParserImpl.
            if (_obj is VALRELIO.Workflow.Process.Trigger)
            {
                Node.AddTrigger((Trigger)_obj);
            }
            else if (_obj is VALRELIO.Workflow.Process.Subscriber)
            {
                Node.AddSubscriber((Subscriber)_obj);
            }
            else if (_obj is Listener)
            {
                Node.AddListener((Listener)_obj);
            }
            else if (_obj is VALRELIO.Workflow.Process.Common.Attribute)
            {
                Node.AddAttribute((VALRELIO.Workflow.Process.Common.Attribute)_obj);
            }
            else  if (_obj is VALRELIO.Workflow.Process.Common.Property)
            {
                Node.AddProperty((VALRELIO.Workflow.Process.Common.Property)_obj);
            }
            else if (_obj is Entity)
            {
                Node.AddEntity((Entity)_obj);
            }
            else if (_obj is VALRELIO.Workflow.Process.Common.Name)
            {
                Node.AddName((VALRELIO.Workflow.Process.Common.Name)_obj);
            }
            else
                base.DoAfterParseChildNode(node, parser);
        }

        protected override void DoSerialize()
        {
            _content.SetAttributeStringValue("id", Node.Code,"");
            _content.SetAttributeStringValue("activitycode", Node.ActivityCode,"");
            _content.SetAttributeStringValue("description", Node.Description,"");
            // Names are written from the dictionary values, each as an element called name; the
            // other lists take their element name from the factory.
            DoSerializeDinctionary<VALRELIO.Workflow.Process.Common.Name>(Node.Names.Values,"name");
            DoSerializeList<VALRELIO.Workflow.Process.Common.Attribute>(Node.Attributes);
            DoSerializeList<VALRELIO.Workflow.Process.Common.Property>(Node.Properties);
            DoSerializeList<Listener>(Node.Listeners);
            DoSerializeList<Entity>(Node.Entities);
            DoSerializeList<Subscriber>(Node.Subscribers);
            DoSerializeList<Trigger>(Node.Triggers);
        }

        public override void Clear()
        {
            // Empties each collection that parsing fills through the Add calls above, after the
            // inherited Clear has run.
            base.Clear();
            Node.Entities.Clear();
            Node.Names.Clear();
            Node.Properties.Clear();
            Node.Attributes.Clear();
            Node.Listeners.Clear();
            Node.Subscribers.Clear();
            Node.Triggers.Clear();
        }
    }
}
