/*
 * Parses catch events and adds a signal attribute on top of the common event attributes. Here the
 * signal is only a string, read from and written to the signal attribute. ThrowEventParser instead
 * handles the signal as a child object.
 */
using System;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Common.Actions;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Parsers.Events
{
    public class CatchEventParser : EventUnitParser
    {
        #region Public Methods
        protected override object DoCreateObject()
        {
            return new CatchEvent();
        }
        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            CatchEvent.Signal = _content.GetAttributeStringValue("signal", "");
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("signal", CatchEvent.Signal);
        }

        #endregion
        #region Properties
        public CatchEvent CatchEvent
        {
            get { return (CatchEvent)Object; }
        }

        #endregion
    }
}
