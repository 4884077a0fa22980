/*
 * Checks that a derived "length" lies within inclusive bounds and logs one result when it does
 * not. The length is a number's truncated value, a string's length or an ICollection's count. The
 * default message template depends on the MustLengthType and on whether the bounds describe an
 * exact count, a maximum only (min is int.MinValue), a minimum only (max is int.MaxValue) or a
 * range.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Common.Resources;
using VALRELIO.Runtime.Validation.Validators;

namespace VALRELIO.Workflow.Process.Validators
{
    //必须是流程集合,为必须是指定几个流程节点
    public class ProcessListMustLengthRangValidator : Validator
    {
        /// <summary>
        /// Chooses between the input-flow, output-flow and other families of message templates.
        /// </summary>
        private MustLengthType _mustLengthType;
        /// <summary>
        /// Inclusive lower bound; int.MinValue marks "no minimum" for message selection.
        /// </summary>
        private int _iMinLength;
        /// <summary>
        /// Inclusive upper bound; int.MaxValue marks "no maximum" for message selection.
        /// </summary>
        private int _iMaxLength;

        /// <summary>
        /// 需要直接获取而不是通过name来获取参数
        /// </summary>
        private bool _needGetTarget;

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListMustLengthRangValidator(int iMinLength)
            : this(MustLengthType.Base, iMinLength, iMinLength, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListMustLengthRangValidator(int iMinLength, bool needGetTarget)
            : this(MustLengthType.Base, iMinLength, iMinLength, needGetTarget)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListMustLengthRangValidator(MustLengthType mustLengthType, int iMinLength)
            : this(mustLengthType, iMinLength, iMinLength, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListMustLengthRangValidator(MustLengthType mustLengthType, int iMinLength, bool needGetTarget)
            : this(mustLengthType, iMinLength, iMinLength, needGetTarget)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListMustLengthRangValidator(MustLengthType mustLengthType, int iMinLength, int iMaxLength)
            : this(mustLengthType, iMinLength, iMaxLength, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListMustLengthRangValidator(MustLengthType mustLengthType, int iMinLength, int iMaxLength, bool needGetTarget)
            : base(null, null)
        {
            // The single-length constructors pass the same number as both bounds, which requires
            // an exact length.
            _mustLengthType = mustLengthType;
            _iMinLength = iMinLength;
            _iMaxLength = iMaxLength;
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
            // needGetTarget selects currentTarget as the value whose length is measured.
            object feedObject = objectToValidate;
            if (_needGetTarget)
            {
                feedObject = currentTarget;
            }

            // The length stays 0 for null and for unrecognised types, so these pass whenever the
            // minimum is 0 or less.
            int iLength = 0;
            if (feedObject != null)
            {
                if (feedObject is int || feedObject is double || feedObject is float)
                {
                    // Numbers are truncated toward zero, so 2.7 gives 2. Boxed long or decimal
                    // match none of these types and count as 0.
                    iLength = (int)Convert.ToDouble(feedObject);
                }
                else if (feedObject is string)
                {
                    iLength = (feedObject as string).Length;
                }
                else if (feedObject is System.Collections.ICollection)
                {
                    // Collections report Count, for example a List<SequenceFlow> with 3 flows
                    // gives 3.
                    iLength = (feedObject as System.Collections.ICollection).Count;
                }
            }

            // Both bounds are inclusive. With min 1 and max int.MaxValue, a count of 0 fails and
            // any positive count passes.
            if (_iMinLength <= iLength && iLength <= _iMaxLength)
            {
                return;
            }

            // The node name comes from an IOwnerAware target's GetValidatorName, falling back to
            // MemberName when that is empty.
            string name = "";
            if (currentTarget is IOwnerAware)
            {
                name = (currentTarget as IOwnerAware).GetValidatorName();
                if (string.IsNullOrEmpty(name))
                {
                    name = (currentTarget as IOwnerAware).MemberName;
                }
            }
            // The minimum, maximum and name are passed to GetMessage in that order.
            LogValidationResult(validationResults, GetMessage(objectToValidate, validationUri, _iMinLength.ToString(), _iMaxLength.ToString(), name), currentTarget, validationUri);
        }

        protected override string DefaultMessageTemplate
        {
            get
            {
                // Input flows with equal bounds of 0 get a "must be empty" message and other equal
                // bounds an exact-count message. Then come the max-only, min-only (with a separate
                // message for a minimum of 1) and range messages.
                if (_mustLengthType == MustLengthType.InputFlow)
                {
                    if (_iMinLength == _iMaxLength)
                    {
                        if (_iMinLength == 0)
                        {
                            return ProcessValidationResources.ProcessInputMustNullOrEmptyDefaultMessageTemplate;
                        }
                        else
                        {
                            return ProcessValidationResources.ProcessInputMustLengthDefaultMessageTemplate;
                        }
                    }
                    else
                    {
                        if (_iMinLength == int.MinValue)
                        {
                            return ProcessValidationResources.ProcessInputMustLengthMaxDefaultMessageTemplate;
                        }
                        else if (_iMaxLength == int.MaxValue)
                        {
                            if (_iMinLength == 1)
                            {
                                return ProcessValidationResources.ProcessInputMustLengthMinOneDefaultMessageTemplate;
                            }
                            else
                            {
                                return ProcessValidationResources.ProcessInputMustLengthMinDefaultMessageTemplate;
                            }
                        }
                        else
                        {
                            return ProcessValidationResources.ProcessInputMustLengthRangDefaultMessageTemplate;
                        }
                    }
                }
                else if (_mustLengthType == MustLengthType.OutputFlow)
                {
                    // The output-flow branch mirrors the input-flow selection with the Output
                    // resources.
                    if (_iMinLength == _iMaxLength)
                    {
                        if (_iMinLength == 0)
                        {
                            return ProcessValidationResources.ProcessOutputMustNullOrEmptyDefaultMessageTemplate;
                        }
                        else
                        {
                            return ProcessValidationResources.ProcessOutputMustLengthDefaultMessageTemplate;
                        }
                    }
                    else
                    {
                        if (_iMinLength == int.MinValue)
                        {
                            return ProcessValidationResources.ProcessOutputMustLengthMaxDefaultMessageTemplate;
                        }
                        else if (_iMaxLength == int.MaxValue)
                        {
                            if (_iMinLength == 1)
                            {
                                return ProcessValidationResources.ProcessOutputMustLengthMinOneDefaultMessageTemplate;
                            }
                            else
                            {
                                return ProcessValidationResources.ProcessOutputMustLengthMinDefaultMessageTemplate;
                            }
                        }
                        else
                        {
                            return ProcessValidationResources.ProcessOutputMustLengthRangDefaultMessageTemplate;
                        }
                    }
                }
                else
                {
                    // All other types, including Base, have no separate empty or minimum-of-one
                    // message.
                    if (_iMinLength == _iMaxLength)
                    {
                        return ProcessValidationResources.ProcessMustLengthDefaultMessageTemplate;
                    }
                    else
                    {
                        if (_iMinLength == int.MinValue)
                        {
                            return ProcessValidationResources.ProcessMustLengthMaxDefaultMessageTemplate;
                        }
                        else if (_iMaxLength == int.MaxValue)
                        {
                            return ProcessValidationResources.ProcessMustLengthMinDefaultMessageTemplate;
                        }
                        else
                        {
                            return ProcessValidationResources.ProcessMustLengthRangDefaultMessageTemplate;
                        }
                    }
                }
            }
        }
    }
}
