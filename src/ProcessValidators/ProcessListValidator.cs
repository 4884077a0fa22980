/*
 * Validates each non-null element of any enumerable with the validator that ValidationFactory
 * builds for the element's runtime type and the configured ruleset. A validator is created once
 * per distinct type within a single DoValidate call and reused for later elements of that type.
 * Every element is validated with the incoming URI unchanged, and this class adds no results of
 * its own.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 流程对象类型的验证者
    /// </summary>
    public class ProcessListValidator : Validator
    {
        //验证ruleset
        private string _ruleSet;

        /// <summary>
        /// 需要直接获取而不是通过name来获取参数
        /// </summary>
        private bool _needGetTarget;

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListValidator()
            : this(string.Empty, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListValidator(bool needGetTarget)
            : this(string.Empty, needGetTarget)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="ruleset">验证的ruleset</param>
        public ProcessListValidator(string ruleset)
            : this(ruleset, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        /// <param name="ruleset">验证的ruleset</param>
        public ProcessListValidator(string ruleset, bool needGetTarget)
            : base(null, null)
        {
            // The ruleset string goes unchanged into every ValidationFactory.CreateValidator call.
            _ruleSet = ruleset;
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
            // needGetTarget makes currentTarget the collection to walk.
            object feedObject = objectToValidate;
            if (_needGetTarget)
            {
                feedObject = currentTarget;
            }

            if (feedObject != null)
            {
                // Non-enumerable values are ignored.
                System.Collections.IEnumerable coll = feedObject as System.Collections.IEnumerable;
                if (coll != null)
                {
                    // The cache lives for one call only. A list of three StartEvent and two
                    // SequenceFlow objects needs two factory calls.
                    Dictionary<Type, Validator> validatorDictionary = new Dictionary<Type, Validator>();
                    foreach (object element in coll)
                    {
                        if (element != null)
                        {
                            // Lookup uses the exact runtime type, so a subclass gets its own
                            // validator instead of its base type's.
                            Type elementType = element.GetType();
                            Validator v;

                            if (!validatorDictionary.TryGetValue(elementType, out v))
                            {
                                v = ValidationFactory.CreateValidator(elementType, _ruleSet);
                                validatorDictionary.Add(elementType, v);
                            }
                            // All elements share the caller's URI, so their results carry the same
                            // key with no per-element index.
                            v.Validate(element, validationUri, validationResults);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The template stays empty because failures come only from the per-type validators.
        /// </summary>
        protected override string DefaultMessageTemplate
        {
            get { return ""; }
        }
    }
}
