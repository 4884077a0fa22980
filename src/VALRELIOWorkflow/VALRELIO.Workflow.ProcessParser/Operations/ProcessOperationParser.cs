/*
 * Abstract base for operation parsers. It maps three string attributes (processCode,
 * processVersion and data) to and from a ProcessOperation, and subclasses supply the concrete
 * object.
 */
using System;
using VALRELIO.Workflow.Process.Operations;

namespace VALRELIO.Workflow.Process.Parsers.Operations
{
    public abstract class ProcessOperationParser : ParserImpl
    {
        #region Protected Methods
        protected override void DoParseAttribute()
        {
            // This override does not call base.DoParseAttribute, so only these three attributes
            // are read. On output, the base content is written before them.
            ProcessOperation.ProcessCode = _content.GetAttributeStringValue("processCode", "");
            ProcessOperation.ProcessVersion = _content.GetAttributeStringValue("processVersion", "");
            ProcessOperation.Data = _content.GetAttributeStringValue("data", "");
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("processCode", ProcessOperation.ProcessCode);
            _content.SetAttributeStringValue("processVersion", ProcessOperation.ProcessVersion);
            _content.SetAttributeStringValue("data", ProcessOperation.Data);
        }
        #endregion

        #region Properties
        public ProcessOperation ProcessOperation
        {
            get { return (ProcessOperation)Object; }
        }
        #endregion
    }
}
