/*
 * Checks that a collection contains at least one element whose boolean property, reached through a
 * dotted path, equals an expected value. A non-empty collection in which no element matches gets
 * one result, whose caption is looked up from the declaring type of the path's first property.
 * Empty, null and non-enumerable inputs pass without a result.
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
    public class ProcessListExistBoolValidator : Validator
    {
        /// <summary>
        /// Dotted path read from each element, for example "Flow.IsDefault"; its final value must
        /// be a bool.
        /// </summary>
        private string _propertyKey;
        /// <summary>
        /// The value at least one element must have for the check to pass.
        /// </summary>
        private bool _existBool;

        /// <summary>
        /// 需要直接获取而不是通过name来获取参数
        /// </summary>
        private bool _needGetTarget;

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListExistBoolValidator(string propertyKey, bool existBool)
            : this(propertyKey, existBool, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListExistBoolValidator(string propertyKey, bool existBool, bool needGetTarget)
            : base(null, null)
        {
            _propertyKey = propertyKey;
            _existBool = existBool;
            _needGetTarget = needGetTarget;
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
            // needGetTarget picks currentTarget as the collection.
            object feedObject = objectToValidate;
            if (_needGetTarget)
            {
                feedObject = currentTarget;
            }

            if (feedObject != null)
            {
                System.Collections.IEnumerable coll = feedObject as System.Collections.IEnumerable;
                if (coll != null)
                {
                    // bResult is set once a match is found. bHave records that the collection was
                    // non-empty, so an empty collection is not reported.
                    bool bResult = false;

                    string uriCaption = "";
                    bool bHave = false;
                    foreach (object o in coll)
                    {
                        bHave = true;

                        try
                        {
                            // The walk restarts from the element each time because thisObject
                            // begins as null.
                            object thisObject = null;
                            string[] ks = _propertyKey.Split('.');
                            for (int i = 0; i < ks.Length; i++)
                            {
                                if (thisObject == null)
                                    thisObject = o;

                                // A null element makes GetType throw. The exception is swallowed
                                // by the catch below, and that element is skipped.
                                System.Reflection.PropertyInfo p = thisObject.GetType().GetProperty(ks[i]);

                                // A missing property ends the whole method, so nothing is logged
                                // even if other elements would have matched.
                                if (p == null)
                                    return;

                                // Set once: the full name of the type declaring the first property
                                // read, used later as the lookup key for the caption.
                                if (string.IsNullOrEmpty(uriCaption))
                                {
                                    uriCaption = p.DeclaringType.FullName;
                                }

                                thisObject = p.GetValue(thisObject, null);
                                if (thisObject == null)
                                    break;
                            }

                            // An element whose path ends in null counts as a non-match.
                            if (thisObject == null)
                                continue;

                            // The unboxing cast throws for a non-bool value, and the catch then
                            // treats the element as a non-match.
                            bool existBool = (bool)thisObject;
                            if (existBool == _existBool)
                            {
                                // The first match ends the scan, and no result is logged.
                                bResult = true;
                                break;
                            }
                        }
                        catch
                        { }
                    }

                    if (bHave && !bResult)
                    {
                        // The caption argument is empty when no property was read or when
                        // ShowResultUriCaption is off.
                        string path = string.IsNullOrEmpty(uriCaption) || !ProcessValidation.ShowResultUriCaption ? "" : ProcessValidationNameResources.GetNameResources(uriCaption); 
                        LogValidationResult(validationResults, GetMessage(objectToValidate, validationUri, path), currentTarget, validationUri);
                    }
                }
            }
        }

        /// <summary>
        /// The message is formatted with the caption path as its extra argument.
        /// </summary>
        protected override string DefaultMessageTemplate
        {
            get
            {
                return ProcessValidationResources.ProcessListExistBoolDefaultMessageTemplate;
            }
        }
    }
}
