/*
 * Creates an AbortOperation. The processCode, processVersion and data attributes are read and
 * written by ProcessOperationParser.
 */
using System;
using VALRELIO.Workflow.Process.Operations;

namespace VALRELIO.Workflow.Process.Parsers.Operations
{
    public class AbortOperationParser : ProcessOperationParser
    {
        #region Protected Methods
        protected override object DoCreateObject()
        {
            return new AbortOperation();
        }
        #endregion

        #region Properties
        public AbortOperation AbortOperation
        {
            get { return (AbortOperation)Object; }
        }
        #endregion
    }
}
