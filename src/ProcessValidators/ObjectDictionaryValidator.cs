/*
 * Validates items nested inside a process object by handing each one to an inner validator and
 * giving each a ValidationURI of its own. ObjectDictionaryValidator walks the keys, the values or
 * both of an IDictionary. ObjectListValidator walks the elements of an IEnumerable.
 * ObjectProcessValidator follows a dotted property path to one value. In all three, the
 * constructor builds the inner validator once by reflection, and DoValidate first picks either
 * objectToValidate or currentTarget according to the needGetTarget flag. Result paths for values,
 * elements and properties come from ProcessValidation.GetObjectPath on an IOwnerAware object, and
 * captions come from GetObjectPathName when ProcessValidation.ShowResultUriCaption is set.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Common.Resources;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 流程对象属性ObjectDictionary类型的验证者
    /// </summary>
    public class ObjectDictionaryValidator : Validator
    {
        /// <summary>
        /// Used only when no inner validator was built: it is then passed to
        /// ValidationFactory.CreateValidator for each key or value.
        /// </summary>
        private string _ruleSet;
        private Type _validatorType;
        private object[] _param;
        /// <summary>
        /// Built once in the constructor and reused for every key and value in every DoValidate
        /// call. It stays null when validatorType is null, or when the constructed object is not a
        /// Validator.
        /// </summary>
        private Validator _validator;

        /// <summary>
        /// ObjectDictionary中用什么粒度验证
        /// </summary>
        private DictionaryValidatorType _dictionaryType;

        /// <summary>
        /// 需要直接获取而不是通过name来获取参数
        /// </summary>
        private bool _needGetTarget;

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="dictionaryType">List中用什么粒度验证</param>
        /// <param name="validatorType">List中要验证的类型</param>
        /// <param name="param">参数</param>
        public ObjectDictionaryValidator(DictionaryValidatorType dictionaryType, Type validatorType, object[] param) :
            this(dictionaryType, validatorType, param, string.Empty, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="dictionaryType">List中用什么粒度验证</param>
        /// <param name="validatorType">List中要验证的类型</param>
        /// <param name="param">参数</param>
        /// <param name="needGetTarget">需要获取传递过来的参数，而不通过name获取的</param>
        public ObjectDictionaryValidator(DictionaryValidatorType dictionaryType, Type validatorType, object[] param, bool needGetTarget) :
            this(dictionaryType, validatorType, param, string.Empty, needGetTarget)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="validatorType">List中要验证的类型</param>
        /// <param name="param">参数</param>
        /// <param name="ruleset">验证的ruleset</param>
        public ObjectDictionaryValidator(DictionaryValidatorType dictionaryType, Type validatorType, object[] param, string ruleset) :
                this(dictionaryType, validatorType, param, ruleset, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="dictionaryType">List中用什么粒度验证</param>
        /// <param name="validatorType">List中要验证的类型</param>
        /// <param name="param">参数</param>
        /// <param name="ruleset">验证的ruleset</param>
        public ObjectDictionaryValidator(DictionaryValidatorType dictionaryType, Type validatorType, object[] param, string ruleset, bool needGetTarget)
            : base(null, null)
        {
            // All arguments are stored before the reflective lookup below.
            _ruleSet = ruleset;
            _dictionaryType = dictionaryType;
            _validatorType = validatorType;
            _param = param;
            _needGetTarget = needGetTarget;

            // The constructor signature is matched from the runtime types of the arguments, so
            // param {5, "x"} looks up a constructor taking (Int32, String). Every element must be
            // non-null because GetType is called on it.
            Type[] constructorTypeParamArray = Type.EmptyTypes;
            // A null or empty param array leaves Type.EmptyTypes, which selects the parameterless
            // constructor.
            if (param != null && param.Length > 0)
            {
                constructorTypeParamArray = new Type[param.Length];
                for (int i = 0; i < param.Length; i++)
                {
                    constructorTypeParamArray[i] = param[i].GetType();
                }
            }

            if (_validatorType != null)
            {
                // GetConstructor needs an exact signature match. The "as" cast yields null for a
                // non-Validator type, and the per-type factory path in DoValidate then takes over.
                _validator = _validatorType.GetConstructor(constructorTypeParamArray).Invoke(param) as Validator;
            }
        }

        /// <summary>
        /// 实现Validator接口的验证方法，具体执行待验证的验证事物
        /// </summary>
        /// <param name="objectToValidate">待验证的对象</param>
        /// <param name="currentTarget">当前验证的对象，即ValidatorUri最后一级能找到的对象</param>
        /// <param name="validationUri">验证对象的ValidatorUri</param>
        /// <param name="validationResults">验证结果，如果验证失败，请将失败结果放入Validations集合</param>
        protected internal override void DoValidate(object objectToValidate, object currentTarget, ValidationURI validationUri, ValidationResults validationResults)
        {
            // With needGetTarget set, the object that the URI resolves to (currentTarget) is
            // validated instead of the passed value.
            object feedObject = objectToValidate;
            if (_needGetTarget)
            {
                feedObject = currentTarget;
            }

            if (feedObject != null)
            {
                // Any object that is not an IDictionary is ignored, and nothing is logged.
                System.Collections.IDictionary coll = feedObject as System.Collections.IDictionary;
                if (coll != null)
                {
                    foreach (object k in coll.Keys)
                    {
                        // A fresh URI is made for each key. The key branch and the value branch of
                        // the same key share it, and the value branch overwrites Key and Caption.
                        ValidationURI clonedValidationUri = new ValidationURI(null, "");

                        // The key branch runs for DictionaryValidatorType.Key and KeyAndValue.
                        if (_dictionaryType == DictionaryValidatorType.Key || _dictionaryType == DictionaryValidatorType.KeyAndValue)
                        {
                            // The incoming URI is copied so that the index suffix added below does
                            // not build up across keys.
                            validationUri.CloneTo(clonedValidationUri);

                            // The suffix is added only to a non-empty Key. String keys are quoted,
                            // so Key "Nodes" with key "A1" becomes Nodes["A1"], while an int key 3
                            // gives Nodes[3].
                            if (!string.IsNullOrEmpty(clonedValidationUri.Key))
                            {
                                if (k is string)
                                {
                                    clonedValidationUri.Key += "[\"" + k + "\"]";
                                }
                                else
                                {
                                    clonedValidationUri.Key += "[" + k + "]";
                                }
                            }

                            // The same suffix rule applies to the caption, which is checked
                            // separately because it may be empty while Key is not.
                            if (!string.IsNullOrEmpty(clonedValidationUri.Caption))
                            {
                                if (k is string)
                                {
                                    clonedValidationUri.Caption += "[\"" + k + "\"]";
                                }
                                else
                                {
                                    clonedValidationUri.Caption += "[" + k + "]";
                                }
                            }

                            // With no inner validator, a factory validator is created for each
                            // key's runtime type on every iteration. Nothing is cached here.
                            if (_validator == null)
                            {
                                Validator v = ValidationFactory.CreateValidator(k.GetType(), _ruleSet);
                                v.Validate(k, clonedValidationUri, validationResults);
                            }
                            else
                            {
                                _validator.Validate(k, clonedValidationUri, validationResults);
                            }
                        }

                        // The value branch runs for Value and KeyAndValue. Null values are
                        // skipped, so they produce no result.
                        if ((_dictionaryType == DictionaryValidatorType.Value || _dictionaryType == DictionaryValidatorType.KeyAndValue) && coll[k] != null)
                        {
                            // The value's path is computed from the value itself, not from the
                            // dictionary's URI. The cast yields null when the value is not
                            // IOwnerAware.
                            IOwnerAware v = coll[k] as IOwnerAware;
                            clonedValidationUri.Key = ProcessValidation.GetObjectPath(v, "");
                            clonedValidationUri.Caption = clonedValidationUri.Key;
                            // The caption defaults to the path and is replaced by the display name
                            // when ShowResultUriCaption is on.
                            if (ProcessValidation.ShowResultUriCaption)
                            {
                                clonedValidationUri.Caption = ProcessValidation.GetObjectPathName(v, "");
                            }

                            // This is the same per-runtime-type factory fallback as for keys,
                            // using _ruleSet.
                            if (_validator == null)
                            {
                                Validator v1 = ValidationFactory.CreateValidator(coll[k].GetType(), _ruleSet);
                                v1.Validate(coll[k], clonedValidationUri, validationResults);
                            }
                            else
                            {
                                _validator.Validate(coll[k], clonedValidationUri, validationResults);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The empty template is used because this class logs nothing itself; only the nested
        /// validators add results.
        /// </summary>
        protected override string DefaultMessageTemplate
        {
            get { return ""; }
        }
    }

    /// <summary>
    /// 流程对象类型的验证者
    /// </summary>
    public class ObjectListValidator : Validator
    {
        //验证ruleset
        private string _ruleSet;
        //验证类型
        private Type _validatorType;
        /// <summary>
        /// Kept alongside _validatorType; the constructor uses it to find and invoke the matching
        /// constructor.
        /// </summary>
        private object[] _param;
        /// <summary>
        /// Built once and shared by all elements. Unlike the dictionary validator, DoValidate has
        /// no factory fallback.
        /// </summary>
        private Validator _validator;
        private bool _needGetTarget;

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="validatorType">List中要验证的类型</param>
        /// <param name="param">参数</param>
        public ObjectListValidator(Type validatorType, object[] param) :
            this(validatorType, param, string.Empty, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="validatorType">List中要验证的类型</param>
        /// <param name="param">参数</param>
        /// <param name="needGetTarget">需要获取传递过来的参数，而不通过name获取的</param>
        public ObjectListValidator(Type validatorType, object[] param, bool needGetTarget) :
            this(validatorType, param, string.Empty, needGetTarget)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="validatorType">List中要验证的类型</param>
        /// <param name="param">参数</param>
        /// <param name="ruleset">验证的ruleset</param>
        public ObjectListValidator(Type validatorType, object[] param, string ruleset) :
                this(validatorType, param, ruleset, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="validatorType">List中要验证的类型</param>
        /// <param name="param">参数</param>
        /// <param name="ruleset">验证的ruleset</param>
        public ObjectListValidator(Type validatorType, object[] param, string ruleset, bool needGetTarget)
            : base(null, null)
        {
            _validatorType = validatorType;
            _param = param;
            _ruleSet = ruleset;
            _needGetTarget = needGetTarget;

            // The signature is derived from the runtime types of the arguments exactly as in
            // ObjectDictionaryValidator, so each param element must be non-null.
            Type[] constructorTypeParamArray = Type.EmptyTypes;
            if (param != null && param.Length > 0)
            {
                constructorTypeParamArray = new Type[param.Length];
                for (int i = 0; i < param.Length; i++)
                {
                    constructorTypeParamArray[i] = param[i].GetType();
                }
            }

            if (_validatorType != null)
            {
                // Invoke receives the original param array, so the argument order must match the
                // constructor's parameter order.
                _validator = _validatorType.GetConstructor(constructorTypeParamArray).Invoke(param) as Validator;
            }
        }

        /// <summary>
        /// 实现Validator接口的验证方法，具体执行待验证的验证事物
        /// </summary>
        /// <param name="objectToValidate">待验证的对象</param>
        /// <param name="currentTarget">当前验证的对象，即ValidatorUri最后一级能找到的对象</param>
        /// <param name="validationUri">验证对象的ValidatorUri</param>
        /// <param name="validationResults">验证结果，如果验证失败，请将失败结果放入Validations集合</param>
        protected internal override void DoValidate(object objectToValidate, object currentTarget, ValidationURI validationUri, ValidationResults validationResults)
        {
            // needGetTarget swaps in currentTarget as the collection to walk.
            object feedObject = objectToValidate;
            if (_needGetTarget)
            {
                feedObject = currentTarget;
            }

            if (feedObject != null)
            {
                // Any IEnumerable qualifies, including a string, whose elements are chars;
                // non-enumerables are ignored.
                System.Collections.IEnumerable coll = feedObject as System.Collections.IEnumerable;
                if (coll != null)
                {
                    foreach (object element in coll)
                    {
                        // Null elements are skipped without a result.
                        if (element != null)
                        {
                            // The element's URI is built from the element itself through
                            // IOwnerAware, and the incoming validationUri is not used.
                            ValidationURI clonedValidationUri = new ValidationURI(null, "");
                            IOwnerAware v = element as IOwnerAware;
                            clonedValidationUri.Key = ProcessValidation.GetObjectPath(v, "");
                            clonedValidationUri.Caption = clonedValidationUri.Key;
                            if (ProcessValidation.ShowResultUriCaption)
                            {
                                clonedValidationUri.Caption = ProcessValidation.GetObjectPathName(v, "");
                            }
                            // Every non-null element goes to _validator, so this class relies on a
                            // validatorType having been supplied.
                            _validator.Validate(element, clonedValidationUri, validationResults);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The empty template is used because only the inner validator reports failures.
        /// </summary>
        protected override string DefaultMessageTemplate
        {
            get { return ""; }
        }
    }

    /// <summary>
    /// 流程对象属性验证者
    /// </summary>
    public class ObjectProcessValidator : Validator
    {
        /// <summary>
        /// Dotted property path walked from the feed object, for example "Activity.Name".
        /// </summary>
        private string _propertyKey;
        private string _ruleSet;
        private Type _validatorType;
        private object[] _param;
        /// <summary>
        /// Receives the final value reached by the path, even when that value is null.
        /// </summary>
        private Validator _validator;

        /// <summary>
        /// 需要直接获取而不是通过name来获取参数
        /// </summary>
        private bool _needGetTarget;

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="propertyKey">要验证的对象的属性名称</param>
        /// <param name="validatorType">验证的属性类型</param>
        /// <param name="param">参数</param>
        public ObjectProcessValidator(string propertyKey, Type validatorType, object[] param) :
            this(propertyKey, validatorType, param, string.Empty, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="propertyKey">要验证的对象的属性名称</param>
        /// <param name="validatorType">验证的属性类型</param>
        /// <param name="param">参数</param>
        /// <param name="needGetTarget">需要获取传递过来的参数，而不通过name获取的</param>
        public ObjectProcessValidator(string propertyKey, Type validatorType, object[] param, bool needGetTarget) :
            this(propertyKey, validatorType, param, string.Empty, needGetTarget)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="propertyKey">要验证的对象的属性名称</param>
        /// <param name="validatorType">验证的属性类型</param>
        /// <param name="param">参数</param>
        /// <param name="ruleset">验证的ruleset</param>
        public ObjectProcessValidator(string propertyKey, Type validatorType, object[] param, string ruleset) :
                this(propertyKey, validatorType, param, string.Empty, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="propertyKey">要验证的对象的属性名称</param>
        /// <param name="validatorType">验证的属性类型</param>
        /// <param name="param">参数</param>
        /// <param name="ruleset">验证的ruleset</param>
        public ObjectProcessValidator(string propertyKey, Type validatorType, object[] param, string ruleset, bool needGetTarget)
            : base(null, null)
        {
            // Only the five-argument constructor stores _propertyKey directly; the others reach it
            // by chaining.
            _propertyKey = propertyKey;

            _validatorType = validatorType;
            _param = param;
            _ruleSet = ruleset;
            _needGetTarget = needGetTarget;

            // Same constructor-signature rule as the other validators: the runtime types of the
            // non-null param elements.
            Type[] constructorTypeParamArray = Type.EmptyTypes;
            if (param != null && param.Length > 0)
            {
                constructorTypeParamArray = new Type[param.Length];
                for (int i = 0; i < param.Length; i++)
                {
                    constructorTypeParamArray[i] = param[i].GetType();
                }
            }

            if (_validatorType != null)
            {
                // The constructed instance is kept only if it is a Validator.
                _validator = _validatorType.GetConstructor(constructorTypeParamArray).Invoke(param) as Validator;
            }
        }

        /// <summary>
        /// 实现Validator接口的验证方法，具体执行待验证的验证事物
        /// </summary>
        /// <param name="objectToValidate">待验证的对象</param>
        /// <param name="currentTarget">当前验证的对象，即ValidatorUri最后一级能找到的对象</param>
        /// <param name="validationUri">验证对象的ValidatorUri</param>
        /// <param name="validationResults">验证结果，如果验证失败，请将失败结果放入Validations集合</param>
        protected internal override void DoValidate(object objectToValidate, object currentTarget, ValidationURI validationUri, ValidationResults validationResults)
        {
            // needGetTarget chooses currentTarget as the root of the property walk.
            object feedObject = objectToValidate;
            if (_needGetTarget)
            {
                feedObject = currentTarget;
            }

            if (feedObject != null)
            {
                // v moves down the path one property at a time.
                object v = feedObject;
                string[] ks = _propertyKey.Split('.');
                // The owner used for the result path starts as the feed object when it is
                // IOwnerAware, otherwise currentTarget, and is then replaced by the deepest
                // IOwnerAware value met on the path.
                IOwnerAware ownerAwareObject = null;
                if (feedObject is IOwnerAware)
                {
                    ownerAwareObject = feedObject as IOwnerAware;
                }

                if (ownerAwareObject == null)
                {
                    ownerAwareObject = currentTarget as IOwnerAware;
                }

                //获取ValidatorUri中点符号后所在的IOwnerAware对象
                int ownerAwareIndex = -1;
                // Walks the segments in order. ownerAwareIndex records the last segment whose
                // value was IOwnerAware.
                for (int i = 0; i < ks.Length; i++)
                {
                    // A null intermediate value stops the walk, and the null is still passed to
                    // the inner validator below.
                    if (v == null)
                        break;

                    System.Reflection.PropertyInfo p = v.GetType().GetProperty(ks[i]);

                    // A segment naming no public property ends validation silently, with no call
                    // to the inner validator.
                    if (p == null)
                        return;

                    v = p.GetValue(v, null);
                    if (v != null && v is IOwnerAware)
                    {
                        ownerAwareObject = v as IOwnerAware;
                        ownerAwareIndex = i;
                    }
                }

                // The full key is used as the path when no IOwnerAware value was found along it.
                string path = _propertyKey;

                // Only the segments after the last IOwnerAware remain. For "A.B.C" with B's value
                // IOwnerAware (index 1), the path becomes "C"; if C itself is IOwnerAware (index
                // 2), the path is "".
                if (ownerAwareIndex != -1)
                {
                    path = "";

                    for (int i = ownerAwareIndex + 1; i < ks.Length; i++)
                    {
                        path += "." + ks[i];
                    }

                    // Drops the leading dot left by the concatenation loop, so ".C" becomes "C".
                    if (path != "")
                    {
                        path = path.Substring(1);
                    }
                }

                // The URI is rebuilt from the owner and the relative path, so the caller's
                // validationUri does not appear in the result.
                ValidationURI clonedValidationUri = new ValidationURI(null, "");
                clonedValidationUri.Key = ProcessValidation.GetObjectPath(ownerAwareObject, path);
                clonedValidationUri.Caption = clonedValidationUri.Key;
                if (ProcessValidation.ShowResultUriCaption)
                {
                    clonedValidationUri.Caption = ProcessValidation.GetObjectPathName(ownerAwareObject, path);
                }
                // The value at the end of the path, not the root object, is validated.
                _validator.Validate(v, clonedValidationUri, validationResults);
            }
        }

        /// <summary>
        /// The empty template is used because results come from _validator.
        /// </summary>
        protected override string DefaultMessageTemplate
        {
            get { return ""; }
        }
    }

}
