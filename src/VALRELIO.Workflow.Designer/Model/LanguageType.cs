using System.Windows;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// Culture name strings. The English one carries no region.
    /// </summary>
    public class LanguageType
    {
        /// <summary>
        /// 简体语言类型
        /// </summary>
        public const string cn = "zh-CN";
        /// <summary>
        /// 繁体语言类型
        /// </summary>
        public const string tw = "zh-TW";
        /// <summary>
        /// 英文语言类型
        /// </summary>
        public const string en = "en";        
    }
}
