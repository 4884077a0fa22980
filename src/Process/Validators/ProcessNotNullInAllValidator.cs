/*
 * Checks a list of dotted property paths on one object and logs a single failure unless, in
 * non-negated mode, at least one path ends in a value that is non-null, not an empty string and
 * not an empty collection. The object checked is objectToValidate, or currentTarget when
 * needGetTarget is set. Each path is resolved by reflection one segment at a time, starting from
 * that object. A segment that names no public property stops the whole check and logs nothing. An
 * exception while reading paths ends the key loop, and the failure is then logged if no earlier
 * key had passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Resources;

namespace VALRELIO.Workflow.Process.Validators
{
    public class ProcessNotNullInAllValidator : Validator
    {
        /// <summary>
        /// Dotted paths such as "Owner.Title"; each segment is looked up with Type.GetProperty on
        /// the value reached so far.
        /// </summary>
        private string[] _propertyKeys;
        private bool _negated;

        /// <summary>
        /// When true, currentTarget is inspected instead of objectToValidate; the message is still
        /// built from objectToValidate.
        /// </summary>
        private bool _needGetTarget;

        public ProcessNotNullInAllValidator(string[] propertyKeys)
            : this(propertyKeys, false)
        {
        }

        public ProcessNotNullInAllValidator(string[] propertyKeys, bool negated)
            : this(propertyKeys, negated, false)
        {
        }

        public ProcessNotNullInAllValidator(string[] propertyKeys, bool negated, bool needGetTarget)
            : base(null, null)
        {
            _propertyKeys = propertyKeys;
            _negated = negated;
            _needGetTarget = needGetTarget;
        }

        protected internal override void DoValidate(
                                                    object objectToValidate,
                                                    object currentTarget,
                                                    ValidationURI validationUri,
                                                    ValidationResults validationResults)
        {
            object objTemp = objectToValidate;

            if (this._needGetTarget)
            {
                objTemp = currentTarget;
            } 

            if (objTemp != null)
            {
                // The single object is wrapped in a one-item list, so the outer loop runs exactly
                // once and bNotEmp is always set once this point is reached.
                IEnumerable objTemps = new List<object>() { objTemp };

                if (objTemps != null)
                {
                    bool bSucceed = false;

                    bool bNotEmp = false;

                    foreach (object objValue in objTemps)
                    {
                        bNotEmp = true;

                        try
                        {
                            for (int i = 0; i < _propertyKeys.Length; i++)
                            {
                                string propertyKey = _propertyKeys[i];

                                object objectValue = null;

                                string[] strKs = propertyKey.Split('.');

                                // Example: for "Owner.Title" the first pass starts from the root
                                // and reads Owner; if Owner is null the loop breaks and the path
                                // counts as null, otherwise the second pass reads Title from
                                // Owner.
                                for (int j = 0; j < strKs.Length; j++)
                                {
                                    // Only true on the first segment, because a null value part
                                    // way along breaks out before the next segment is read.
                                    if (objectValue == null)
                                    {
                                        objectValue = objValue;
                                    }

                                    PropertyInfo pi = objectValue.GetType().GetProperty(strKs[j]);

                                    if (pi == null)
                                    {
                                        // An unknown property name ends validation silently: no
                                        // later key is checked and no result is logged.
                                        return;
                                    }

                                    objectValue = pi.GetValue(objectValue, null);

                                    if (objectValue == null)
                                    {
                                        break;
                                    }
                                }

                                // Each of the three tests is compared with _negated, and all three
                                // must hold; with _negated false this reads: value is non-null,
                                // not "" and not a Count-0 collection. One key meeting them is
                                // enough to pass and skips the remaining keys.
                                if ((null == objectValue == _negated)
                                    && ((objectValue is string && (string)objectValue == "") == _negated)
                                    && ((objectValue != null && objectValue is ICollection && ((ICollection)objectValue).Count <= 0) == _negated))
                                {
                                    bSucceed = true;

                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Logs once for the whole key list under the incoming URI, whether the loop
                    // ended normally or through the swallowed exception.
                    if (bNotEmp && !bSucceed)
                    {
                        LogValidationResult(validationResults, GetMessage(objectToValidate, validationUri), currentTarget, validationUri);
                    }
                }
            }
        }

        protected override string DefaultMessageTemplate
        {
            get
            {
                // The negated flag picks between the two non-null message resources.
                if (this._negated)
                {
                    return ProcessValidationResources.ProcessNonNullNegatedDefaultMessageTemplate;
                }

                return ProcessValidationResources.ProcessNonNullNonNegatedDefaultMessageTemplate;
            }
        }
    }
}
