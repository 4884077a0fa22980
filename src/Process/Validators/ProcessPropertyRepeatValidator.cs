/*
 * Finds node properties, at any depth of nested SubProcess nodes, whose ID equals the ID of a
 * property declared on the process, and logs one failure per such node property. It runs only when
 * currentTarget is a Process and the inspected value is non-null. CheckSubProcess fills a
 * dictionary of offending node properties. Each entry then gets its own result, under a URI built
 * from that property's object path, with the property ID as the message argument.
 */
using System.Collections.Generic;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Resources;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Validators
{
    public class ProcessPropertyRepeatValidator : Validator
    {
        private bool _needGetTarget;

        public ProcessPropertyRepeatValidator()
            : this(false)
        {
        }

        public ProcessPropertyRepeatValidator(bool needGetTarget)
            : base(null, null)
        {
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

            // currentTarget must be the Process itself even when needGetTarget is false; objTemp
            // only serves as the non-null check.
            if (objTemp != null && currentTarget != null && currentTarget is Workflow.Process.Process)
            {
                var processP = (currentTarget as Workflow.Process.Process);

                // Keyed by the node property, so a node property is reported once even if several
                // process properties share its ID; the stored value is the last matching process
                // property.
                var errorPropertys = new Dictionary<Property, Property>();

                CheckSubProcess(processP.Properties, processP.Nodes, errorPropertys);

                IEnumerator<Property> iErrorPropertyEnumerator = (IEnumerator<Property>)errorPropertys.Keys.GetEnumerator();

                while (iErrorPropertyEnumerator.MoveNext())
                {
                    // A fresh URI per result points at the offending node property rather than the
                    // incoming URI; the caption starts as the path key and becomes the display
                    // path when ShowResultUriCaption is on.
                    var errorUri = new ValidationURI(null, "");

                    errorUri.Key = ProcessValidation.GetObjectPath(iErrorPropertyEnumerator.Current);

                    errorUri.Caption = errorUri.Key;

                    if (ProcessValidation.ShowResultUriCaption)
                    {
                        errorUri.Caption = ProcessValidation.GetObjectPathName(iErrorPropertyEnumerator.Current);
                    }

                    LogValidationResult(validationResults, this.GetMessage(objectToValidate, errorUri, iErrorPropertyEnumerator.Current.ID), currentTarget, errorUri);
                }
            }
        }

        /// <summary>
        /// Recurses into each SubProcess's own Nodes while still comparing against the same
        /// top-level process property list, so nested duplicates are found too.
        /// </summary>
        private void CheckSubProcess(List<Property> processProperty, Dictionary<string, Node> nodes, Dictionary<Property, Property> errorPropertys)
        {
            foreach (var node in nodes.Values)
            {
                 foreach (var nodeProperty in node.Properties)
                 {
                     // Node properties with a null or empty ID are never treated as duplicates.
                     if (!string.IsNullOrEmpty(nodeProperty.ID))
                     {
                         foreach (var processProp in processProperty)
                         {
                             if (nodeProperty.ID == processProp.ID)
                             {
                                 errorPropertys[nodeProperty] = processProp;
                             }
                         }
                     }
                 }

                 if (node is SubProcess)
                 {
                    SubProcess sub = node as SubProcess;

                    CheckSubProcess(processProperty, sub.Nodes, errorPropertys);
                 }
            }
        }
        protected override string DefaultMessageTemplate
        {
            get
            {
                return ProcessValidationResources.ProcessPropertyRepeatDefaultMessageTemplate;
            }
        }
    }
}
