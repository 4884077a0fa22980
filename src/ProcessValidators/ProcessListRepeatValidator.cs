/*
 * Detects duplicates in process collections. ProcessListRepeatValidator compares the values that
 * one or more property paths give for each element against those of earlier elements, and logs
 * each repeating element with the 1-based positions it repeats. ProcessListStartRepeatValidator
 * logs for each StartEvent after the first in a ProcessDictionary<string, Node>, leaving
 * SubProcess nodes out. ProcessListUnitRepeatValidator logs once when two sequence flows in a list
 * share a SourceID (input) or a TargetID (output).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Common.Resources;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 流程对象类型的验证者
    /// </summary>
    public class ProcessListRepeatValidator : Validator
    {
        /// <summary>
        /// With one path, single values are compared; with several, the per-element lists of values
        /// are compared position by position.
        /// </summary>
        private string[] _propertyKeys;

        /// <summary>
        /// 需要直接获取而不是通过name来获取参数
        /// </summary>
        private bool _needGetTarget;

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListRepeatValidator(string propertyKey)
            : this(new string[] { propertyKey }, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListRepeatValidator(string propertyKey, bool needGetTarget)
            : this(new string[] { propertyKey }, needGetTarget)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListRepeatValidator(string[] propertyKeys)
            : this(propertyKeys, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListRepeatValidator(string[] propertyKeys, bool needGetTarget)
            : base(null, null)
        {
            _propertyKeys = propertyKeys;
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
            // needGetTarget selects currentTarget as the collection.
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
                    // Holds one entry per element already processed: a single value, or a
                    // List<object> when there are several keys. Positions in l1 supply the
                    // reported numbers.
                    List<object> l1 = new List<object>();
                    foreach (object element in coll)
                    {
                        try
                        {
                            List<object> l2 = null;
                            object thisObject1 = null;

                            bool bRepeat = false;
                            string sRepeat = "";
                            if (_propertyKeys.Length == 1)
                            {
                                // Missing properties give "" and null intermediates give null (see
                                // GetPropertyObj).
                                thisObject1 = GetPropertyObj(element, _propertyKeys[0]);

                                // List.Contains uses Equals. Each earlier equal position is
                                // appended 1-based, so for values [a, b, a] the third element
                                // yields ",1".
                                bRepeat = l1.Contains(thisObject1);
                                if (bRepeat)
                                {
                                    for (int i = 0; i < l1.Count; i++)
                                    {
                                        if (object.Equals(l1[i], thisObject1))
                                        {
                                            sRepeat += "," + (i + 1);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // l2 holds this element's values in _propertyKeys order.
                                l2 = new List<object>();
                                for (int i = 0; i < _propertyKeys.Length; i++)
                                {
                                    l2.Add(GetPropertyObj(element, _propertyKeys[i]));
                                }

                                for (int i = 0; i < l1.Count; i++)
                                {
                                    // Each entry is a List<object> here because the number of keys
                                    // is fixed for the instance.
                                    List<object> l3 = l1[i] as List<object>;
                                    int j = 0;
                                    // Values are compared one by one; j reaching l3.Count means
                                    // every value matched.
                                    for (j = 0; j < l3.Count; j++)
                                    {
                                        if (!object.Equals(l3[j], l2[j]))
                                        {
                                            break;
                                        }
                                    }

                                    if (j == l3.Count)
                                    {
                                        // Every matching earlier element is recorded, so [x, x, x]
                                        // reports "1,2" for the third element.
                                        bRepeat = true;
                                        sRepeat += "," + (i + 1);
                                    }
                                }
                            }

                            if (bRepeat)
                            {
                                //错误路径采用下标形式
                                string uriCaption = "";
                                // The caption joins the looked-up display names of each key with
                                // "+" and leaves out empty names.
                                if (ProcessValidation.ShowResultUriCaption)
                                {
                                    for (int i = 0; i < _propertyKeys.Length; i++)
                                    {
                                        // The lookup key is the full name of the type declaring
                                        // the first property on the path, followed by "." and the
                                        // whole path, for example "Ns.Node.Name.Text".
                                        string uriDirectionPath = GetPropertyObjDir(element, _propertyKeys[i]) + "." + _propertyKeys[i];
                                        string name = string.IsNullOrEmpty(uriDirectionPath) ? "" : ProcessValidationNameResources.GetNameResources(uriDirectionPath);
                                        if (!string.IsNullOrEmpty(name))
                                            uriCaption += "+" + name;
                                    }
                                    if (uriCaption != "")
                                    {
                                        uriCaption = uriCaption.Substring(1);
                                    }
                                }

                                // The caller's URI is copied so that the index suffix is applied
                                // only to this result.
                                ValidationURI cloneUri = new ValidationURI(null, "");
                                validationUri.CloneTo(cloneUri);
                                // The cast gives null for a collection that is not an IList, and
                                // the call then throws. The catch swallows that exception, so the
                                // element gets no result and is not added to l1. IndexOf returns
                                // the first equal element.
                                int index = (coll as System.Collections.IList).IndexOf(element);
                                if (!string.IsNullOrEmpty(cloneUri.Key))
                                {
                                    // The suffix holds a 0-based index, while the positions in the
                                    // message are 1-based.
                                    cloneUri.Key += "[" + index + "]";
                                }

                                if (!string.IsNullOrEmpty(cloneUri.Caption))
                                {
                                    cloneUri.Caption += "[" + index + "]";
                                }

                                // Substring(1) drops the leading comma from ",1,3".
                                LogValidationResult(validationResults, GetMessage(objectToValidate, cloneUri, uriCaption, sRepeat.Substring(1)), currentTarget, cloneUri);
                            }

                            // The element is added only after the check, so it is never compared
                            // with itself.
                            if (_propertyKeys.Length == 1)
                            {
                                l1.Add(thisObject1);
                            }
                            else
                            {
                                l1.Add(l2);
                            }
                        }
                        catch
                        { }
                    }
                }
            }
        }

        /// <summary>
        /// Walks a dotted path from element. A missing property returns "", so such elements
        /// compare equal to each other and to empty-string values; a null step returns null.
        /// </summary>
        private object GetPropertyObj(object element, string _propertyKey)
        {
            object thisObject = null;
            string[] ks = _propertyKey.Split('.');
            for (int i = 0; i < ks.Length; i++)
            {
                // Reset to element only on the first step, because a null value later breaks the
                // loop.
                if (thisObject == null)
                    thisObject = element;

                System.Reflection.PropertyInfo p = thisObject.GetType().GetProperty(ks[i]);

                if (p == null)
                    return "";

                thisObject = p.GetValue(thisObject, null);
                if (thisObject == null)
                    break;
            }
            return thisObject;
        }

        /// <summary>
        /// Returns the full name of the type that declares the first property on the path, or ""
        /// when that property does not exist; the loop stops after the first segment.
        /// </summary>
        private string GetPropertyObjDir(object element, string _propertyKey)
        {
            string path = "";
            object thisObject = null;
            string[] ks = _propertyKey.Split('.');
            for (int i = 0; i < ks.Length; i++)
            {
                if (thisObject == null)
                    thisObject = element;

                System.Reflection.PropertyInfo p = thisObject.GetType().GetProperty(ks[i]);

                if (p == null)
                    return "";

                if (string.IsNullOrEmpty(path))
                {
                    path = p.DeclaringType.FullName;
                    break;
                }

                thisObject = p.GetValue(thisObject, null);
                if (thisObject == null)
                    break;
            }
            return path;
        }

        /// <summary>
        /// The message is formatted with the caption and the repeated positions, in that order.
        /// </summary>
        protected override string DefaultMessageTemplate
        {
            get { return ProcessValidationResources.ProcessListRepeatDefaultMessageTemplate; }
        }
    }

    /// <summary>
    /// 只包含一个StartEvent
    /// </summary>
    public class ProcessListStartRepeatValidator : Validator
    {
        /// <summary>
        /// 需要直接获取而不是通过name来获取参数
        /// </summary>
        private bool _needGetTarget;

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListStartRepeatValidator()
            : this(false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListStartRepeatValidator(bool needGetTarget)
            : base(null, null)
        {
            // The flag makes DoValidate inspect currentTarget instead of objectToValidate.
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
            // needGetTarget swaps the node collection for currentTarget.
            object feedObject = objectToValidate;
            if (_needGetTarget)
            {
                feedObject = currentTarget;
            }

            if (feedObject != null)
            {
                // Null input is filtered out before the type check in SubProcessValidate.
                SubProcessValidate(feedObject, currentTarget, validationUri, validationResults);
            }
        }

        /// <summary>
        /// StartEvent合法性验证
        /// </summary>
        private void SubProcessValidate(object objectToValidate, object currentTarget, ValidationURI validationUri, ValidationResults validationResults)
        {
            // Only a ProcessDictionary<string, Node> is inspected; any other type passes silently.
            ProcessDictionary<string, Node> thisObject = objectToValidate as ProcessDictionary<string, Node>;
            if (thisObject != null && thisObject.Count > 0)
            {
                bool bExist = false;
                var enumerator = thisObject.Values.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // Nodes that are SubProcess instances are excluded even when they are also
                    // StartEvent.
                    if (!(enumerator.Current is SubProcess) && enumerator.Current is StartEvent)
                    {
                        // Each StartEvent after the first logs its own result, so three start
                        // events give two results.
                        if (bExist)
                        {
                            LogValidationResult(validationResults, GetMessage(objectToValidate, validationUri), currentTarget, validationUri);
                        }
                        else
                        {
                            bExist = true;
                        }
                    }
                }
            }
        }

        protected override string DefaultMessageTemplate
        {
            get { return ProcessValidationResources.ProcessListStartRepeatDefaultMessageTemplate; }
        }
    }

    //输入输出流程中相同的单元不允许重复
    public class ProcessListUnitRepeatValidator : Validator
    {
        /// <summary>
        /// true compares SourceID values and false compares TargetID values, and the flag also
        /// chooses the message template.
        /// </summary>
        private bool _bInput;

        /// <summary>
        /// 需要直接获取而不是通过name来获取参数
        /// </summary>
        private bool _needGetTarget;

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListUnitRepeatValidator(bool bInput)
            : this(bInput, false)
        {
        }

        /// <summary>
        /// 初始化验证者对象，默认为object类型的验证者
        /// </summary>
        public ProcessListUnitRepeatValidator(bool bInput, bool needGetTarget)
            : base(null, null)
        {
            // The direction fixed here decides which ID is compared for every pair.
            _bInput = bInput;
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
            // needGetTarget picks currentTarget as the flow list.
            object feedObject = objectToValidate;
            if (_needGetTarget)
            {
                feedObject = currentTarget;
            }

            // Only an actual List<SequenceFlow> is checked; other collection types return without
            // a result.
            List<SequenceFlow> elements = feedObject as List<SequenceFlow>;
            if (elements == null)
            {
                return;
            }

            // bExist stays true while no duplicate has been found and becomes false on the first
            // shared ID.
            bool bExist = true;
            //两两进行比较是否有冲突
            for (int i = 0; i < elements.Count - 1; i++)
            {
                // Compares every pair i < j. break leaves only the inner loop, so later pairs are
                // still scanned, but at most one result is logged.
                for (int j = i + 1; j < elements.Count; j++)
                {
                    //单元ID一致
                    if ((_bInput && object.Equals(elements[i].SourceID, elements[j].SourceID)) ||
                        (!_bInput && object.Equals(elements[i].TargetID, elements[j].TargetID)))
                    {
                        bExist = false;

                        break;
                    }
                }
            }

            // One result covers any number of duplicate pairs.
            if (!bExist)
            {
                LogValidationResult(validationResults, GetMessage(objectToValidate, validationUri), currentTarget, validationUri);
            }
        }

        protected override string DefaultMessageTemplate
        {
            get
            {
                // The input and output directions each have their own default message.
                if (_bInput)
                {
                    return ProcessValidationResources.ProcessListInputUnitRepeatDefaultMessageTemplate;
                }
                else
                {
                    return ProcessValidationResources.ProcessListOutputUnitRepeatDefaultMessageTemplate;
                }
            }
        }
    }
}
