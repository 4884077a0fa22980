/*
 * Exception whose message is built from a prefix, an error code and optional parameters instead of
 * free text. The base Message is replaced on every read, and subclasses can change the prefix. For
 * example, code "E1$X" with parameters "n1" and 3 reads "WORKFLOW-E1$X: n1, 3".
 */
using System;

namespace VALRELIO.Workflow.Common
{
    /// <summary>
    /// 工作流异常：错误码（"编号$名称"）及其参数组成异常信息
    /// </summary>
    public class VALRELIOWorkflowException : Exception
    {
        private const string PREFIX = "WORKFLOW";
        private readonly String _errorCode;
        private readonly Object[] _parameters;

        public VALRELIOWorkflowException(String errorCode, params Object[] parameters)
            : this(null, errorCode, parameters) { }

        public VALRELIOWorkflowException(Exception innerException, String errorCode, params Object[] parameters)
            : base(errorCode, innerException)
        {
            _errorCode = errorCode;
            // A null parameter array becomes empty, so Message never has to check for null.
            _parameters = parameters ?? new Object[0];
        }

        protected virtual string ErrorCodePrefix
        {
            get { return PREFIX; }
        }

        public override string Message
        {
            get
            {
                // With no parameters the message stops after the code, e.g. "WORKFLOW-E1$X".
                String message = ErrorCodePrefix + "-" + _errorCode;
                if (_parameters.Length > 0)
                {
                    message += ": " + String.Join(", ", _parameters);
                }
                return message;
            }
        }
    }
}
