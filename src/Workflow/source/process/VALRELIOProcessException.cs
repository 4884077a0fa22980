/*
 * Error type for the process layer. Every constructor passes the error code, the optional format
 * parameters and the optional inner exception to the shared workflow exception; this class only
 * supplies its own error-code prefix.
 */
using System;
using VALRELIO.Workflow.Common;

namespace VALRELIO.Workflow.Process
{
    public class VALRELIOProcessException : VALRELIOWorkflowException
    {
        private const string PREFIX = "PROCESS";
        public VALRELIOProcessException(String errorCode) : base(errorCode, null) { }
        public VALRELIOProcessException(String errorCode, params Object[] parameters)
            : base(errorCode, parameters) { }

        public VALRELIOProcessException(Exception innerException, String errorCode)
            : base(innerException, errorCode, null) { }

        public VALRELIOProcessException(Exception innerException, String errorCode, params Object[] parameters)
            : base(innerException, errorCode, parameters) { }
        /// <summary>
        /// Fixed at PROCESS for every instance of this type.
        /// </summary>
        protected override string ErrorCodePrefix
        {
            get { return PREFIX; }
        }
    }
}
