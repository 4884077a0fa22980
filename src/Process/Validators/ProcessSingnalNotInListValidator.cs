/*
 * Checks that every entry of a semicolon-separated signal list names a signal of the enclosing
 * process, matching either a signal's Value or its Name. The process is found by walking
 * IOwnerAware.Owner links upward from currentTarget. Each unknown entry logs its own failure under
 * a copy of the incoming URI.
 */
using System.Collections.Generic;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Resources;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using System.Reflection;

namespace VALRELIO.Workflow.Process.Validators
{
    public class ProcessSingnalNotInListValidator : Validator
    {
        private bool _needGetTarget;

        public ProcessSingnalNotInListValidator()
            : this(false)
        {
        }

        public ProcessSingnalNotInListValidator(bool needGetTarget)
            : base(null, null)
        {
            _needGetTarget = needGetTarget;
        }

        protected internal override void DoValidate(object objectToValidate, object currentTarget, ValidationURI validationUri, ValidationResults validationResults)
        {

            object objTemp = objectToValidate;

            if (this._needGetTarget)
            {
                objTemp = currentTarget;
            }

            // && binds tighter than ||: a non-string value gets through when it and currentTarget
            // are non-null, a string only when it is not "". A null or empty value is never
            // checked.
            if (!(objTemp is string) && objTemp != null && currentTarget != null || objTemp is string && objTemp as string != "")
            {
                IOwnerAware owner = (currentTarget as IOwnerAware);

                Workflow.Process.Process proc = null;

                // proc ends as the topmost owner in the chain, cast to Process; if that outermost
                // owner is not a Process, proc is null and nothing is checked.
                while (owner != null)
                {
                    proc = owner as Workflow.Process.Process;

                    owner = owner.Owner;
                }

                if (proc != null)
                {
                    // Example: "Start;;Done" splits into "Start", "" and "Done"; the empty entry
                    // is skipped, so only two entries are looked up.
                    string[] st = objTemp.ToString().Split(';');

                    for (int i = 0; i < st.Length; i++)
                    {
                        if (st[i] != "")
                        {
                            bool exist = false;

                            List<Signal> siganls = proc.AllSignal;

                            foreach (var sig in siganls)
                            {
                                // String equality here is ordinal and case-sensitive.
                                if (sig.Value == st[i] || sig.Name == st[i])
                                {
                                    exist = true;

                                    break;
                                }
                            }

                            var uri = new ValidationURI(null, "");

                            // A copy is made so the per-entry caption leaves the caller's URI
                            // unchanged.
                            validationUri.CloneTo(uri);

                            uri.Caption = uri.Key;

                            if (ProcessValidation.ShowResultUriCaption)
                            {
                                // Needs currentTarget's type to expose a public Signal property;
                                // the caption is that property's display name, the path separator,
                                // then the entry.
                                uri.Caption = ProcessValidationNameResources.GetNameResources(
                                                            (currentTarget as IOwnerAware)
                                                            .GetType()
                                                            .GetProperty("Signal")
                                                            .DeclaringType.FullName + ".Signal")
                                                            + ProcessPath.ProcessPathSeparator + st[i];
                            }

                            // The URI and caption are built for every entry, but only a missing
                            // entry logs.
                            if (!exist)
                            {
                                LogValidationResult(validationResults, this.GetMessage(objectToValidate, uri), currentTarget, uri);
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
                return ProcessValidationResources.ProcessSingnalNotInListDefaultMessageTemplate;
            }
        }
    }
}
