/*
 * Maps a listener element to a Listener: the action and when attributes, one condition child, and
 * any number of handler children. A child tagged condition is parsed straight into the listener's
 * existing Condition object. Handlers are created by their own parsers and added afterwards.
 * Serialization mirrors this: it writes the condition only when it is enabled, then the handler
 * list.
 */
using System;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers
{
    public class ListenerParser : ParserImpl
    {
        #region  Public Methods

        protected override object DoCreateObject()
        {
            return new Listener();
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            //if the node name of the Xml child node is Condition
            if (node.GetName().Equals("condition"))
            {
                //Assign the Condition object contained in listener object to the parser
                parser.Object = Listener.Condition;
            }
            else
            {
                base.DoBeforeParseChildNode(node, parser);
            }
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Handlers are matched on the parsed object's type, so a handler under any tag name is
            // accepted.
            if (parser.Object is VALRELIO.Workflow.Process.Handlers.Handler)
            {
                Listener.AddHandler((VALRELIO.Workflow.Process.Handlers.Handler)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }

        /// <summary>
        /// This override does not call base.DoParseAttribute, so only these two attributes are
        /// read.
        /// </summary>
        protected override void DoParseAttribute()
        {
            Listener.Action = _content.GetAttributeStringValue("action", "");
            Listener.When = _content.GetAttributeStringValue("when", "");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("action", Listener.Action);
            _content.SetAttributeStringValue("when", Listener.When);

            // A disabled condition produces no condition element at all.
            if (Listener.Condition.Enabled)
            {
                DoSerializeObject(Listener.Condition, "condition");
            }
            DoSerializeList2<Workflow.Common.Actions.IHandler>(Listener.Handlers);
        }

        /// <summary>
        /// The condition and the handler list are both emptied on top of the base reset.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            Listener.Condition.Clear();
            Listener.Handlers.Clear();
        }
        #endregion

        #region Properties
        public VALRELIO.Workflow.Process.Listener Listener
        {
            get { return (Listener)Object; }
        }
        #endregion

    }
}
