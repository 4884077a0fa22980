/*
 * Resolves two dotted property paths on the inspected object and checks whether their values are
 * equal or different. When the check fails it logs one result with both properties' display names.
 * The paths are walked by reflection as in SameNullOrNotNullValidator, but empty strings and empty
 * collections are not turned into null here. The nullIsSame flag decides whether two null values
 * count as equal when a difference is required.
 */
using System;
using System.Reflection;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Resources;

namespace VALRELIO.Workflow.Process.Validators
{
    public class SameValueOrNotValidator : Validator
    {
        private string _propertyKey0;
        private string _propertyKey1;
        private SameValueType _sameValueType;
        /// <summary>
        /// Only used for NotSame: when false, two null values pass; it defaults to true, so two
        /// nulls fail a NotSame rule.
        /// </summary>
        private bool _nullIsSame;
        /// <summary>
        /// When true, currentTarget is the root for both paths; the message is still built with
        /// objectToValidate.
        /// </summary>
        private bool _needGetTarget;

        public SameValueOrNotValidator(string propertyKey0, string propertyKey1)
            : this(propertyKey0, propertyKey1, SameValueType.Same)
        {
        }

        public SameValueOrNotValidator(string propertyKey0, string propertyKey1, SameValueType sameValueType)
            : this(propertyKey0, propertyKey1, sameValueType, true)
        {
        }

        public SameValueOrNotValidator(string propertyKey0, string propertyKey1, SameValueType sameValueType, bool nullIsSame)
            : this(propertyKey0, propertyKey1, sameValueType, nullIsSame, false)
        {
        }


        public SameValueOrNotValidator(string propertyKey0, string propertyKey1, SameValueType sameValueType, bool nullIsSame,bool needGetTarget)
            : base(null, null)
        {
            _propertyKey0 = propertyKey0;
            _propertyKey1 = propertyKey1;
            _sameValueType = sameValueType;
            _nullIsSame = nullIsSame;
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
                bool bSucceed = false;

                object objectValue0 = null;

                object objectValue1 = null;

                string[] strKs0 = _propertyKey0.Split('.');

                string[] strKs1 = _propertyKey1.Split('.');

                string type0 = "";

                string type1 = "";

                // A segment with no public property ends validation with no result; a null part
                // way along leaves that path's value null.
                for (int j = 0; j < strKs0.Length; j++)
                {
                    if (objectValue0 == null)
                    {
                        objectValue0 = objTemp;
                    }

                    PropertyInfo pi = objectValue0.GetType().GetProperty(strKs0[j]);

                    if (pi == null)
                    {
                        return;
                    }

                    // type0 takes the declaring type of the first segment's property and is later
                    // suffixed with the whole key for the display-name lookup.
                    if (string.IsNullOrEmpty(type0))
                    {
                        type0 = pi.DeclaringType.FullName;
                    }

                    objectValue0 = pi.GetValue(objectValue0, null);

                    if (objectValue0 == null)
                    {
                        break;
                    }
                }

                type0 = type0 + "." + _propertyKey0;

                for (int j = 0; j < strKs1.Length; j++)
                {
                    if (objectValue1 == null)
                    {
                        objectValue1 = objTemp;
                    }

                    PropertyInfo pi = objectValue1.GetType().GetProperty(strKs1[j]);

                    if (pi == null)
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(type1))
                    {
                        type1 = pi.DeclaringType.FullName;
                    }

                    objectValue1 = pi.GetValue(objectValue1, null);

                    if (objectValue1 == null)
                    {
                        break;
                    }
                }

                type1 = type1 + "." + _propertyKey1;

                switch (_sameValueType)
                {
                    case SameValueType.Same:
                        // object.Equals treats two nulls as equal and otherwise calls the first
                        // value's Equals, so boxed values of different types such as int 1 and
                        // long 1 are not equal.
                        if (object.Equals(objectValue0, objectValue1))
                        {
                            bSucceed = true;
                        }
                        break;
                    case SameValueType.NotSame:
                        // Example: both values null with nullIsSame false makes the first test
                        // true and passes; with nullIsSame true, object.Equals(null, null) is true
                        // and the rule fails. Values "a" and "b" pass either way.
                        if ((!_nullIsSame && objectValue0 == null && objectValue1==null)||
                            (!object.Equals(objectValue0, objectValue1)))
                        {
                            bSucceed = true;
                        }
                        break ;
                    // An unlisted type behaves like Same.
                    default:
                        if (object.Equals(objectValue0, objectValue1))
                        {
                            bSucceed = true;
                        }
                        break;
                }
                 
                if (!bSucceed)
                    {
                        // Arguments are the display names for type0 and type1 when
                        // ShowResultUriCaption is on, otherwise empty strings; the incoming URI is
                        // used.
                        LogValidationResult(validationResults, GetMessage(objectToValidate, validationUri,
                                                                          ProcessValidation.ShowResultUriCaption
                                                                              ? ProcessValidationNameResources
                                                                                    .GetNameResources(type0)
                                                                              : "",
                                                                          ProcessValidation.ShowResultUriCaption
                                                                              ? ProcessValidationNameResources
                                                                                    .GetNameResources(type1)
                                                                              : ""),
                                            currentTarget, validationUri);
                    }
                }
        }

        protected override string DefaultMessageTemplate
        {
            get
            {
                    // Every type other than Same gets the "not" template.
                    switch (_sameValueType)
                    {
                        case SameValueType.Same:
                            return ProcessValidationResources.SameValueOrNotDefaultMessageTemplate_Same;
                    }

                    return ProcessValidationResources.SameValueOrNotDefaultMessageTemplate_Not;
            }
        }
    }
}
