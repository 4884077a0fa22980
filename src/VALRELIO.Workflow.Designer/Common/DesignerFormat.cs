/*
 * Returns the part of a user name after its last slash, so "a/b/user" gives "user".
 */
using System;

namespace VALRELIO.Workflow.Designer.Common
{
    /// <summary>
    /// 设计器格式化
    /// </summary>
    public static class DesignerFormat
    {
        /// <summary>
        /// 格式化django用户名
        /// </summary>
        /// <param name="strUsrName">用户名</param>
        /// <returns>格式化后的用户名</returns>
        public static string FormatUsrString(string strUsrName)
        {
            // With no slash the index is -1, so Substring(0) returns the whole string; a null
            // argument throws.
            int iIndex = strUsrName.LastIndexOf("/");
            return strUsrName.Substring(iIndex + 1);
        }
    }
}
