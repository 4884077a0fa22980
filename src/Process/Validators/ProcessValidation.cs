/*
 * Validates a configuration node. Validate sets the resource prefixes and result key creator once,
 * builds a validator from the node type's attributes, runs it, and wraps the results after their
 * keys and captions are cleaned of doubled and leading separators. GetObjectPath and
 * GetObjectPathName build paths to a property below an IOwnerAware object. A static in-memory log
 * buffer can be filled line by line and then written out to a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALRELIO.Runtime.Validation.Resources;
using VALRELIO.Workflow.Common.Resources;
using VALRELIO;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 流程校验
    /// </summary>
    public static partial class ProcessValidation
    {
        #region 临时输出
        public static void ProcessValidationWriteLog(string desc, string strModule = "VALRELIO.Workflow.Process.Validators")
        {
            // Builds one quoted, comma-separated line: a timestamp to the millisecond, the level
            // Info, the module and desc.
            string sLog = "\"" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\",\"Info\",\"" + strModule + "\",\"" + desc + "\"";
            ProcessValidation.arrLog.Add(sLog);
        }

        public static void ProcessValidationOutLog()
        {
            string strLog = "";
            for (int i = 0; i < ProcessValidation.arrLog.Count; i++)
            {
                // Joins all buffered lines with CRLF. The writer opens with append set to false,
                // so each call replaces the file contents, and the buffer is emptied afterwards.
                strLog += ProcessValidation.arrLog[i] + "\r\n";
            }
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter("d://tracelog_2.log", false, Encoding.GetEncoding("UTF-8")))
            {
                sw.Write(strLog);
                sw.Flush();
                sw.Close();
            }

            ProcessValidation.arrLog.Clear();

        }

        /// <summary>
        /// Shared by all callers; lines accumulate until ProcessValidationOutLog empties it.
        /// </summary>
        public static List<string> arrLog = new List<string>();
        #endregion


        /// <summary>
        /// 校验类型
        /// </summary>
        private static ProcessValidationType _processValidationType;
        /// <summary>
        /// Holds the type passed to the most recent Validate call; being static, it is set per run,
        /// not per node.
        /// </summary>
        public static ProcessValidationType ProcessValidationType
        {
            get { return _processValidationType; }
        }
        /// <summary>
        /// 资源初始化判断
        /// </summary>
        private static bool bHaveInit = false;
        /// <summary>
        /// 初始化资源
        /// </summary>
        private static void InitResources()
        {
            //初始化资源
            ErrorResources.Prefix = "Validators.RunTimeValidators.Resources.ValidationException" + '|';//运行时校验
            ValidationResources.Prefix = "Validators.RunTimeValidators.Resources.Validation" + '|';//运行时校验
            ValidationNameResources.Prefix = "Validators.RunTimeValidators.Resources.Validation" + '|';//运行时校验
            // The two process resource classes share one prefix, as do the runtime validation
            // resource classes above; each prefix ends with '|'.
            ProcessValidationResources.Prefix = "VALRELIO.Workflow.ProcessValidation" + '|';//流程配置校验
            ProcessValidationNameResources.Prefix = "VALRELIO.Workflow.ProcessValidation" + '|';//流程配置校验
        }

        /// <summary>
        /// 流程校验(这里不关联业务相关性的校验)，业务相关性的校验放到相关业务生成时完成
        /// 流程配置不允许为空校验
        /// </summary>
        /// <param name="node"></param>
        public static ProcessValidationResults Validate(ValueChangedNotifier node, ProcessValidationType processValidationType = ProcessValidationType.System, bool allParentPath = true)
        {

            // Runs only on the first call: the resource prefixes are set, and a
            // ProcessValidationResultKeyCreator is installed unless a key creator is already set.
            if (!bHaveInit)
            {
                InitResources();
                if (Runtime.Validation.ValidationFactory.KeyCreator == null)
                {
                    Runtime.Validation.ValidationFactory.KeyCreator = new ProcessValidationResultKeyCreator();
                }
                bHaveInit = true;
            }

            _processValidationType = processValidationType;
            var tmpOwner = node.Owner;
            var tmpMemberName = node.MemberName;

            // With allParentPath false, the node is detached so result paths start at the node
            // itself; the saved Owner and MemberName are put back after validation.
            if (!allParentPath)
            {
                node.Owner = null;
                node.MemberName = "";
            }

            Validator validator = Runtime.Validation.ValidationFactory.CreateValidatorFromAttributes(node.GetType());
            Runtime.Validation.ValidationResults results = null;
            try
            {
                // ResultFormatKey rewrites keys and captions in place. Any exception goes to
                // ShowValidateError and leaves results null, so Validate returns null rather than
                // an empty result set.
                results = validator.Validate(node);
                
                ResultFormatKey(results);
            }
            catch (Exception ex)
            {
                ShowValidateError(ex);
            }
            // This runs after the try/catch, so the links are also restored after a caught
            // exception.
            if (!allParentPath)
            {
                //还原属性
                node.Owner = tmpOwner;
                node.MemberName = tmpMemberName;
            }

            if (results == null)
            {
                return null;
            }
            // ToList copies the framework results into a new list.
            ProcessValidationResults validationResults = new ProcessValidationResults(results.Results.ToList());
            return validationResults;
        }

        /// <summary>
        /// 显示校验失败信息（设计器实现）
        /// </summary>
        static partial void ShowValidateError(Exception ex);

        public static bool ShowResultUriCaption
        {
            get { return _showResultUriCaption; }
            set { _showResultUriCaption = value; }
        }
        /// <summary>
        /// When true, each result carries the resource-based path name as its caption; when false,
        /// the caption equals the key. ProcessValidationResultKeyCreator reads this flag.
        /// </summary>
        private static bool _showResultUriCaption = true;

        /// <summary>
        /// 校验结果路径格式化处理
        /// </summary>
        /// <param name="results"></param>
        private static void ResultFormatKey(ValidationResults results)
        {
            // A null or valid result set is left unchanged.
            if (results == null || results.IsValid) return;

            foreach (var result in results.Results)
            {

                #region 格式化路径(避免产生多余分割符)
                //变量赋值给变量的情况存在多一个分割符，为了避免新增分割符情况，只能这样取
                while (result.ValidationUri.Key.IndexOf(ProcessPath.ProcessPathSeparator + ProcessPath.ProcessPathSeparator) > -1)
                {
                    result.ValidationUri.Key = result.ValidationUri.Key.Replace(ProcessPath.ProcessPathSeparator + ProcessPath.ProcessPathSeparator, ProcessPath.ProcessPathSeparator);
                }
                if (result.ValidationUri.Key.IndexOf(ProcessPath.ProcessPathSeparator) == 0)
                {
                    // Substring(1) drops one character, the leading separator.
                    result.ValidationUri.Key = result.ValidationUri.Key.Substring(1);
                }

                // The caption is cleaned the same way as the key.
                while (result.ValidationUri.Caption.IndexOf(ProcessPath.ProcessPathSeparator + ProcessPath.ProcessPathSeparator) > -1)
                {
                    result.ValidationUri.Caption = result.ValidationUri.Caption.Replace(
                        ProcessPath.ProcessPathSeparator + ProcessPath.ProcessPathSeparator, ProcessPath.ProcessPathSeparator);
                }
                if (result.ValidationUri.Caption.IndexOf(ProcessPath.ProcessPathSeparator) == 0)
                {
                    result.ValidationUri.Caption = result.ValidationUri.Caption.Substring(1);
                }
                #endregion
            }
        }

        /// <summary>
        /// 配置属性绝对路径(包括属性在内)
        /// 调用有时obj.ObjectPath路径错误，故封装一个方法实现
        /// </summary>
        /// <param name="obj">配置对象</param>
        /// <returns></returns>
        public static string GetObjectPath(IOwnerAware obj, string propertyKey = "")
        {
            // Dots in propertyKey become separators: ObjectPath P with the key "A.B" gives P, S,
            // A, S, B in sequence, where S is the separator.
            string tmpPath = obj.ObjectPath;
            if (!string.IsNullOrEmpty(propertyKey))
            {
                tmpPath += ProcessPath.ProcessPathSeparator + propertyKey.Replace(".", ProcessPath.ProcessPathSeparator);
            }

            return tmpPath;
        }
        /// <summary>
        /// 配置属性绝对路径名称(包括属性在内)
        /// 调用有时obj.ObjectPath路径错误，故封装一个方法实现
        /// </summary>
        /// <param name="obj">配置对象</param>
        /// <returns></returns>
        public static string GetObjectPathName(IOwnerAware obj, string propertyKey = "")
        {
            string tmpPath = obj.ObjectPathName;
            if (!string.IsNullOrEmpty(propertyKey))
            {
                object tmpObj = null;

                // Walks propertyKey one segment at a time, starting from obj. Each segment is
                // resolved on the runtime type of the current object, and that property's name
                // resource is appended.
                string[] tmpkeys = propertyKey.Split('.');
                for (int i = 0; i < tmpkeys.Length; i++)
                {
                    // Empty segments, as in "A..B" or a key with a leading dot, are skipped.
                    if (tmpkeys[i] == "")
                    {
                        continue;
                    }
                    if (tmpObj == null)
                    {
                        tmpObj = obj;
                    }
                    var propertyInfo = tmpObj.GetType().GetProperty(tmpkeys[i]);
                    if (propertyInfo == null)
                    {
                        // An unknown property makes the whole result empty, discarding the part
                        // already built.
                        return "";
                    }
                    tmpPath += ProcessPath.ProcessPathSeparator + ProcessValidationNameResources.GetNameResources(propertyInfo.DeclaringType.FullName + "." + tmpkeys[i]);
                    tmpObj = propertyInfo.GetValue(tmpObj, null);
                    if (tmpObj == null)
                    {
                        // A null value ends the walk, keeping the names gathered so far and
                        // ignoring later segments.
                        break;
                    }
                }
            }

            return tmpPath;
        }
    }
}
