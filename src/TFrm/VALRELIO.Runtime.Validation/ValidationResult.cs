/*
 * Immutable pair of a message and the ValidationURI of the object that failed. Both are fixed at
 * construction and may be null.
 */
namespace VALRELIO.Runtime.Validation
{
    /// <summary>
    /// 一条校验结果
    /// </summary>
    public class ValidationResult
    {
        private readonly string _message;
        private readonly ValidationURI _validationUri;

        public ValidationResult(string message, ValidationURI validationUri)
        {
            _message = message;
            _validationUri = validationUri;
        }

        public string Message
        {
            get { return _message; }
        }

        public ValidationURI ValidationUri
        {
            get { return _validationUri; }
        }
    }
}
