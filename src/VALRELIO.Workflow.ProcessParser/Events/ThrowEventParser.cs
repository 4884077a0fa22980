/*
 * Parses throw events, whose signal is a nested object rather than an attribute. Before a
 * SignalParser runs, it is pointed at the event's existing Signal, so the child element fills that
 * object in place. Afterwards the signal object is skipped, so the base does not handle it as an
 * ordinary child.
 */
using System;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Parsers.Common;
using VALRELIO.Workflow.Common.Actions;


namespace VALRELIO.Workflow.Process.Parsers.Events
{
    public class ThrowEventParser : EventUnitParser
    {
        #region Public Methods

        protected override object DoCreateObject()
        {
            return new ThrowEvent();
        }
        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            // The test is on the parser's type, not on the tag name.
            if (parser is SignalParser)
            {
                parser.Object = ThrowEvent.Signal;
            }
            else
            {
                base.DoBeforeParseChildNode(node, parser);
            }
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();
            // A signal that is not enabled is left out of the output entirely.
            if (ThrowEvent.Signal.Enabled)
            {
                DoSerializeObject(ThrowEvent.Signal, "");
            }
        }
        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Returning here stops the signal, which is already the event's own object, from
            // reaching the base child handling.
            if (parser.Object is VALRELIO.Workflow.Process.Common.Signal)
            {
                return;//SignalParser has been process signal.
            }
            base.DoAfterParseChildNode(node, parser);
        }
        #endregion

        #region Properties

        public ThrowEvent ThrowEvent
        {
            get { return (ThrowEvent)Object; }
        }
        #endregion
    }
}
