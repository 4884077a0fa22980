/*
 * Builds the ValidationURI for a validation result. Its key joins the node's object path with the
 * member name, and its display part joins the node's path name with the member's name resource.
 * ProcessValidation.Validate installs this class as the framework's key creator unless another one
 * is already set.
 */
using VALRELIO.Runtime.Validation;
using VALRELIO.Runtime.Validation.Reflection;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Common.Resources;
using System.Reflection;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 流程结构关系校验结果key
    /// </summary>
    public class ProcessValidationResultKeyCreator : IValidationResultKeyCreator
    {
        /// <summary>
        /// 生成检验结果的标记路径
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="member">成员类型</param>
        /// <param name="target">对象</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public ValidationURI CreateKey(object value, IMember member, object target, IType type)
        {
            // Delegates with an empty member name.
            return CreateKey(value, member, target, type, string.Empty);
        }

        public ValidationURI CreateKey(object value, IMember member, object target, IType type, string memberName)
        {
            //如果对象为空则返回
            if (value == null)
            {
                // Null is returned for a null value and, below, when value's type has no property
                // named memberName.
                return null;
            }
            if (memberName == null)
            {
                memberName = "";
            }

            string caption = null;//标题名称：先采用美化的资源，如果没有则采用变量名称

            string separator = ProcessPath.ProcessPathSeparatorChar.ToString();

            PropertyInfo propertyInfo = value.GetType().GetProperty(memberName);
            if (propertyInfo == null)
            {
                return null;
            }
            object tmpValue = null;
            if (propertyInfo != null)
            {
                tmpValue = propertyInfo.GetValue(value, null);       
            }
            if (value is IOwnerAware)
            {
                IOwnerAware owner = value as IOwnerAware;

                // The caption resource is looked up only when captions are shown and a type is
                // given. An empty lookup falls back to memberName, and the ProcessPathNull
                // resource gives an empty caption.
                if (type != null && ProcessValidation.ShowResultUriCaption)
                {
                    caption = ProcessValidationNameResources.GetNameResources(type.FullName + "." + memberName); //这里只需要当前路径下的属性
                }
                if (string.IsNullOrEmpty(caption))
                {
                    caption = memberName;
                }
                else if (caption == ProcessPath.ProcessPathNull)
                {
                    caption = "";//值不存在故在界面不显示
                }


                // key always uses the raw ObjectPath. finalKey uses ObjectPathName and the caption
                // only when ShowResultUriCaption is on; otherwise it repeats key.
                string key = Combine(owner.ObjectPath,  memberName);//校验中使用

                string finalKey = key;//界面中使用

                //如果显示标题则使用标题路径，否则直接使用路径
                if (ProcessValidation.ShowResultUriCaption)
                {
                    finalKey = Combine(owner.ObjectPathName,  caption);
                }
                return new ValidationURI(key, finalKey);
            }
                
            if (!string.IsNullOrEmpty(memberName))
            {
                // caption is still null here, so both parts are memberName joined under a bare
                // separator.
                return new ValidationURI(Combine(separator, memberName), Combine(separator, caption == null ? memberName : caption));
            }

            return new ValidationURI(separator, separator);
        }

        /// <summary>
        /// 按照树对象路径属性连接
        /// </summary>
        /// <param name="path1"></param>
        /// <param name="path2"></param>
        /// <returns></returns>
        public string Combine(string path1, string path2)
        {
            return ProcessPath.Combine(path1, path2);
        }
    }
}
