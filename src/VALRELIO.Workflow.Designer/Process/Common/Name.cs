/*
 * A language-tagged string value, the base type for NamedValue and, through it, for Parameter,
 * Attribute and Hotkey. Both properties are plain fields with no change reporting. Only Value
 * carries the not-null-or-empty validator, so Lang may stay null.
 */
using System.Xml.Serialization;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 命名
    /// </summary>
    public class Name : ValueChangedNotifier
    {
        /// <summary>
        /// 语言
        /// </summary>
        public string Lang
        {
            get
            {
                return _lang;
            }
            set
            {
                _lang = value;
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Stored exactly as given; validation is declared by the attribute, not enforced
                // in the setter.
                _value = value;
            }
        }        

        /// <summary>
        /// 语言
        /// </summary>
        private string _lang;

        /// <summary>
        /// 名称
        /// </summary>
        private string _value;
    }
}
