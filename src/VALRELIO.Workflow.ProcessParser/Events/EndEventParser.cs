/*
 * Specializes throw-event parsing for end events by adding the terminate flag on top of the
 * throw-event content.
 */
using System;
using VALRELIO.Workflow.Process.Events;

namespace VALRELIO.Workflow.Process.Parsers.Events
{
    public class EndEventParser : ThrowEventParser
    {
        #region Public Methods

        protected override object DoCreateObject()
        {
            return new EndEvent();
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            // The terminate attribute is read as a boolean, with false passed as the default, and
            // is stored in TerminatProcess.
            EndEvent.TerminatProcess = _content.GetAttributeBoolValue("terminate", false);
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeBoolValue("terminate", EndEvent.TerminatProcess);
        }
        #endregion
        #region Properties

        public EndEvent EndEvent
        {
            get { return (EndEvent)Object; }
        }
        #endregion
    }
}
