/*
 * Maps an entity element to an Entity: the ref and alias attributes, plus any number of
 * EntityListener children collected into its Listeners list. Serialization writes the same two
 * attributes after the base content and then writes the listener list.
 */
using System;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers
{
    public class EntityParser : ParserImpl
    {
        #region Public Methods

        protected override object DoCreateObject()
        {
            return new Entity();
        }

        protected override void DoParseAttribute()
        {
            // This override does not call base.DoParseAttribute, so these two attributes are the
            // only ones read here.
            Entity.Ref = _content.GetAttributeStringValue("ref", "");
            Entity.Alias = _content.GetAttributeStringValue("alias", "");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();

            _content.SetAttributeStringValue("ref", Entity.Ref);
            _content.SetAttributeStringValue("alias", Entity.Alias);

            DoSerializeList<EntityListener>(Entity.Listeners);
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            object o = parser.Object;
            // Children are matched on the parsed object's type, not on the tag name, so an
            // EntityListener under any tag is accepted.
            if(o is EntityListener)
            {
                Entity.AddListener((EntityListener)o);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }

        /// <summary>
        /// Listeners added during parsing are dropped here along with the base reset.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            Entity.Listeners.Clear();
        }


        #endregion

        #region  Properties

        public VALRELIO.Workflow.Process.Entity Entity
        {
            get { return (Entity)Object; }
        }

        #endregion
    }
}
