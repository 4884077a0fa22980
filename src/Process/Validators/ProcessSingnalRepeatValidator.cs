/*
 * Reports signals in a List<Signal> whose Name equals the Name of another entry in the same list.
 * Entries before index iSystemNum are only used as comparison targets and are never reported
 * themselves. Any other input type, null or an empty list passes with no result.
 */
using System.Collections.Generic;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Resources;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Validators
{
    public class ProcessSingnalRepeatValidator : Validator
    {
        /// <summary>
        /// Count of leading list entries that are compared against but not reported; a value at or
        /// above the list's Count reports nothing.
        /// </summary>
        private int _iSystemNum;

        private bool _needGetTarget;

        public ProcessSingnalRepeatValidator(int iSystemNum)
            : this(iSystemNum, false)
        {
        }

        public ProcessSingnalRepeatValidator(int iSystemNum, bool needGetTarget)
            : base(null, null)
        {
            _iSystemNum = iSystemNum;

            _needGetTarget = needGetTarget;
        }
        protected internal override void DoValidate(object objectToValidate, object currentTarget, ValidationURI validationUri, ValidationResults validationResults)
        {
            object objTemp = objectToValidate;

            if (this._needGetTarget)
            {
                objTemp = currentTarget;
            }

            if (objTemp != null)
            {
                List<Signal> signalList = objTemp as List<Signal>;

                if (signalList != null && signalList.Count > 0)
                {
                    // A pair is found from both sides when both indices are at or above
                    // _iSystemNum, so it logs twice. Example: with _iSystemNum 2 and names [A, B,
                    // C, A], only index 3 matches index 0 and logs once with "A"; with [A, B, X,
                    // X], indices 2 and 3 each log against the other.
                    for (int i = _iSystemNum; i < signalList.Count; i++)
                    {
                        for (int j = 0; j < signalList.Count; j++)
                        {
                            // i != j keeps an entry from matching itself; names compare ordinally
                            // and case-sensitively.
                            if (i != j && signalList[i].Name == signalList[j].Name)
                            {
                                var uriTemp = new ValidationURI(null, "");

                                uriTemp.Key = ProcessValidation.GetObjectPath(signalList[i], "Name");

                                uriTemp.Caption = uriTemp.Key;

                                if (ProcessValidation.ShowResultUriCaption)
                                {
                                    uriTemp.Caption = ProcessValidation.GetObjectPathName(signalList[i]) + ProcessPath.ProcessPathSeparator + signalList[i].Name;
                                }

                                string repeatSignals = "";

                                // Duplicates from the reported range are named with their parent's
                                // full name and the separator, while leading entries are named by
                                // Name alone.
                                if (j >= _iSystemNum)
                                {
                                    string parentName = signalList[j].GetValidatorNodeFullName();

                                    repeatSignals = (string.IsNullOrEmpty(parentName) ? "" : parentName) + ProcessPath.ProcessPathSeparator + signalList[j].Name;
                                }
                                else
                                {
                                    repeatSignals = signalList[j].Name;
                                }

                                // The other signal's name is the message argument, and the result
                                // gets its own URI pointing at the reported signal's Name.
                                LogValidationResult(validationResults, this.GetMessage(objectToValidate, uriTemp, repeatSignals), currentTarget, uriTemp);
                            }
                        }
                    }
                }
            }
        }

        protected override string DefaultMessageTemplate
        {
            get
            {
                return ProcessValidationResources.ProcessSingnalRepeatDefaultMessageTemplate;
            }
        }
    }
}
