/*
 * Parses a trigger action handler by running a TriggerActionParser over the handler's own element,
 * in both directions, with the handler's existing Action as its object. The trigger data therefore
 * sits on the handler element itself rather than in a child.
 */
using System;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Parsers.Common;

namespace VALRELIO.Workflow.Process.Parsers.Handlers
{
    public class TriggerActionHandlerParser : HandlerParser
    {
        #region Override Methods

        protected override object DoCreateObject()
        {
            return new TriggerActionHandler();
        }
        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();

            IParser actionParser = new TriggerActionParser();
            // The nested parser is built with new rather than by the factory. The factory is
            // copied onto it so it can create any parsers it needs for its own children.
            actionParser.Factory = Factory;
            actionParser.Object = TriggerActionHandler.Action;
            actionParser.XMLToObject(_content);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();

            IParser actionParser = new TriggerActionParser();
            actionParser.Factory = Factory;
            actionParser.Object = TriggerActionHandler.Action;
            actionParser.ObjectToXML(_content);
        }
        #endregion

        #region Properties
        public TriggerActionHandler TriggerActionHandler
        {
            get { return (TriggerActionHandler)_object; }
        }
        #endregion
    }
}
