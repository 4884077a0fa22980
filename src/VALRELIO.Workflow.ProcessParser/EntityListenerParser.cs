/*
 * Extends listener parsing with the single process operation that an entity listener holds. A
 * child whose parsed object is a ProcessOperation is assigned to the listener's Operation, so if
 * there are several such children the last one wins. Other children go to the listener handling.
 */
using System;
using VALRELIO.Workflow.Common.Actions;
using VALRELIO.Workflow.Process.Operations;

namespace VALRELIO.Workflow.Process.Parsers
{
    public class EntityListenerParser : ListenerParser
    {
        #region Public Methods

        protected override object DoCreateObject()
        {
            return new EntityListener();
        }
        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            object o = parser.Object;

            if (o is ProcessOperation)
            {
                EntityListener.Operation = (ProcessOperation)o;
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();

            // With no operation set, only the base listener content is written.
            if (EntityListener.Operation == null) return;

            DoSerializeObject(EntityListener.Operation, "");
        }
        #endregion

        #region  Properties

        public VALRELIO.Workflow.Process.EntityListener EntityListener
        {
            get { return (EntityListener)Object; }
        }
        #endregion
    }
}
