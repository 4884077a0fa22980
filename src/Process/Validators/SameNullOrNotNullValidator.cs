/*
 * Resolves two dotted property paths on the inspected object and checks that their emptiness
 * matches a configured relation: both set, both empty, exactly one set, or both in the same state.
 * Empty strings and empty collections count as empty, just like null. A second setting can make
 * the rule conditional on the first path's value, and when the rule does not apply validation
 * passes. On failure the message gets display names for both properties, looked up from the
 * declaring type of each path's first property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Resources;

namespace VALRELIO.Workflow.Process.Validators
{
    public class SameNullOrNotNullValidator : Validator
    {
        /// <summary>
        /// Dotted paths resolved by reflection from the inspected object, one property per segment.
        /// </summary>
        private string _propertyKey0;
        private string _propertyKey1;
        /// <summary>
        /// Relation required between the two values; defaults to AllNotNull.
        /// </summary>
        private SameNullOrNotNullType _sameNullOrNotNullType;
        /// <summary>
        /// Whether the relation applies always or only when the first value is set or unset;
        /// defaults to AllPropertyThen.
        /// </summary>
        private SameNullOrNotNullThen _sameNullOrNotNullThen;

        /// <summary>
        /// When true, currentTarget is the root for both paths; the message is still built with
        /// objectToValidate.
        /// </summary>
        private bool _needGetTarget;

        public SameNullOrNotNullValidator(string propertyKey0, string propertyKey1)
            : this(propertyKey0, propertyKey1, SameNullOrNotNullType.AllNotNull)
        {
        }

        public SameNullOrNotNullValidator(string propertyKey0, string propertyKey1, SameNullOrNotNullType sameNullOrNotNullType)
            : this(propertyKey0, propertyKey1, sameNullOrNotNullType, SameNullOrNotNullThen.AllPropertyThen)
        {
        }

        public SameNullOrNotNullValidator(string propertyKey0, string propertyKey1, SameNullOrNotNullType sameNullOrNotNullType
            , SameNullOrNotNullThen sameNullOrNotNullThen)
            : this(propertyKey0, propertyKey1, sameNullOrNotNullType, sameNullOrNotNullThen, false)
        {
        }

        public SameNullOrNotNullValidator(string propertyKey0, 
                                          string propertyKey1, 
                                          SameNullOrNotNullType sameNullOrNotNullType, 
                                          SameNullOrNotNullThen sameNullOrNotNullThen,
                                          bool needGetTarget)
            : base(null, null)
        {
            _propertyKey0 = propertyKey0;

            _propertyKey1 = propertyKey1;

            _sameNullOrNotNullType = sameNullOrNotNullType;

            _sameNullOrNotNullThen = sameNullOrNotNullThen;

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

                // Walks the first path: a segment with no public property stops validation with no
                // result, and a null part way along ends the walk with a null value.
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

                    // Only the first segment's property sets type0; later segments leave it alone
                    // once it holds a name.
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

                // Example: key "UI.URL" whose UI property is declared on type T yields "T.UI.URL",
                // the key used for the display-name lookup.
                type0 = type0 + "."+_propertyKey0;

                // The second path is resolved the same way; a missing property there also ends
                // validation silently, even though the first path resolved.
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

                type1 = type1 + "."+ _propertyKey1;

                // Normalises emptiness: "" and a Count-0 collection become null so the relation
                // tests below only need null checks. A whitespace-only string still counts as set.
                if (objectValue0 is string && string.IsNullOrEmpty(objectValue0.ToString()))
                {
                    objectValue0 = null;
                }
                else if (objectValue0 is ICollection && (objectValue0 as ICollection).Count == 0)
                {
                    objectValue0 = null;
                }

                if (objectValue1 is string && string.IsNullOrEmpty(objectValue1.ToString()))
                {
                    objectValue1 = null;
                }
                else if (objectValue1 is ICollection && (objectValue1 as ICollection).Count == 0)
                {
                    objectValue1 = null;
                }

                // Gate for conditional rules: FormerPropertyNotNullThen passes outright when the
                // first value is empty, FormerPropertyNullThen when it is set, so the relation is
                // tested only in the remaining case. AllPropertyThen always tests it.
                switch (_sameNullOrNotNullThen)
                {
                    case SameNullOrNotNullThen.FormerPropertyNotNullThen:
                        if (objectValue0 == null)
                        {
                            bSucceed = true;
                        }
                        break;
                    case SameNullOrNotNullThen.FormerPropertyNullThen:
                        if (objectValue0 != null)
                        {
                            bSucceed = true;
                        }
                        break;
                    case SameNullOrNotNullThen.AllPropertyThen:
                        break;
                }

                if (!bSucceed)
                {
                    // Example: AllNotNull with FormerPropertyNotNullThen, first value "x", second
                    // "": the second is normalised to null, AllNotNull fails and a result is
                    // logged. With a null first value the gate would already have passed.
                    switch (_sameNullOrNotNullType)
                    {
                        case SameNullOrNotNullType.AllNotNull:
                            if (objectValue0 != null && objectValue1 != null)
                            {
                                bSucceed = true;
                            }
                            break;
                        case SameNullOrNotNullType.AllNull:
                            if (objectValue0 == null && objectValue1 == null)
                            {
                                bSucceed = true;
                            }
                            break;
                        // Mutex needs exactly one of the two values to be set.
                        case SameNullOrNotNullType.Mutex:
                            if ((objectValue0 == null && objectValue1 != null)||
                                (objectValue0 != null && objectValue1 == null))
                            {
                                bSucceed = true;
                            }
                            break;
                        // NullOrNotNull needs both values empty or both set.
                        case SameNullOrNotNullType.NullOrNotNull:
                            if ((objectValue0 == null && objectValue1 == null) || 
                                (objectValue0 != null && objectValue1 != null))
                            {
                                bSucceed = true;
                            }
                            break;
                        // An unlisted type behaves like AllNotNull.
                        default:
                            if (objectValue0 != null && objectValue1 != null)
                            {
                                bSucceed = true;
                            }
                            break;
                    }

                    if (!bSucceed)
                    {
                        // The two message arguments are the display names for type0 and type1, or
                        // empty strings when ShowResultUriCaption is off; the incoming URI is
                        // used.
                        LogValidationResult(validationResults, GetMessage(objectToValidate, validationUri, 
                            ProcessValidation.ShowResultUriCaption?ProcessValidationNameResources.GetNameResources(type0):"",
                            ProcessValidation.ShowResultUriCaption ? ProcessValidationNameResources.GetNameResources(type1) : ""), currentTarget, validationUri);
                    }
                }
            }
        }

        /// <summary>
        /// Picks a template for the type and gate combination; a combination without its own
        /// resource uses the type's general template, for example AllNotNull with
        /// FormerPropertyNullThen gets the plain AllNotNull text.
        /// </summary>
        protected override string DefaultMessageTemplate
        {
            get
            {
                switch (_sameNullOrNotNullType)
                {
                    case SameNullOrNotNullType.AllNotNull:
                        switch (_sameNullOrNotNullThen)
                        {
                            case SameNullOrNotNullThen.FormerPropertyNotNullThen:
                                return ProcessValidationResources.SameNullOrNotNullValidatorAllNotNullFormerNotNullDefaultMessageTemplate;
                        }
                        return ProcessValidationResources.SameNullOrNotNullValidatorAllNotNullDefaultMessageTemplate;
                    case SameNullOrNotNullType.AllNull:
                        switch (_sameNullOrNotNullThen)
                        {
                            case SameNullOrNotNullThen.FormerPropertyNullThen:
                                return ProcessValidationResources.SameNullOrNotNullValidatorAllNullFormerNullDefaultMessageTemplate;
                        }
                        return ProcessValidationResources.SameNullOrNotNullValidatorAllNullDefaultMessageTemplate;
                    case SameNullOrNotNullType.Mutex:
                        switch (_sameNullOrNotNullThen)
                        {
                            case SameNullOrNotNullThen.FormerPropertyNullThen:
                                return ProcessValidationResources.SameNullOrNotNullValidatorMutexFormerNullDefaultMessageTemplate;
                            case SameNullOrNotNullThen.FormerPropertyNotNullThen:
                                return ProcessValidationResources.SameNullOrNotNullValidatorMutexFormerNotNullDefaultMessageTemplate;
                        }
                        return ProcessValidationResources.SameNullOrNotNullValidatorMutexDefaultMessageTemplate;
                    case SameNullOrNotNullType.NullOrNotNull:
                        switch (_sameNullOrNotNullThen)
                        {
                            case SameNullOrNotNullThen.FormerPropertyNullThen:
                                return ProcessValidationResources.SameNullOrNotNullValidatorNullOrNotNullFormerNullDefaultMessageTemplate;
                            case SameNullOrNotNullThen.FormerPropertyNotNullThen:
                                return ProcessValidationResources.SameNullOrNotNullValidatorNullOrNotNullFormerNotNullDefaultMessageTemplate;
                        } 
                        return ProcessValidationResources.SameNullOrNotNullValidatorNullOrNotNullDefaultMessageTemplate;
                }

                // An unlisted type falls back to the AllNotNull templates, matching the default
                // branch in DoValidate.
                switch (_sameNullOrNotNullThen)
                {
                    case SameNullOrNotNullThen.FormerPropertyNotNullThen:
                        return ProcessValidationResources.SameNullOrNotNullValidatorAllNotNullFormerNotNullDefaultMessageTemplate;
                }

                return ProcessValidationResources.SameNullOrNotNullValidatorAllNotNullDefaultMessageTemplate;
            }
        }
    }
}
