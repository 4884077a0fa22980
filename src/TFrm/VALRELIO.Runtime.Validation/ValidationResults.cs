/*
 * Accumulates validation results in the order they are added, with no de-duplication. The set
 * counts as valid exactly when nothing was added.
 */
using System.Collections.Generic;

namespace VALRELIO.Runtime.Validation
{
    /// <summary>
    /// 校验结果集
    /// </summary>
    public class ValidationResults
    {
        private readonly List<ValidationResult> _results = new List<ValidationResult>();

        public void AddResult(ValidationResult result)
        {
            _results.Add(result);
        }

        public bool IsValid
        {
            // A fresh instance is valid, so an object with no validators, or a null object,
            // passes.
            get { return _results.Count == 0; }
        }

        public IEnumerable<ValidationResult> Results
        {
            get { return _results; }
        }
    }
}
