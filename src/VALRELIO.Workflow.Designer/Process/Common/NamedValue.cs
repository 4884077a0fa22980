/*
 * Extends the language-tagged value with a type and a reference name. The inherited Value and this
 * Name are separate fields, so a named value holds both a reference name and a value text.
 */
using System;
using System.Xml.Serialization;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 命名值
    /// </summary>
    public class NamedValue : Name
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// 引用名称
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
        public string Name
        {
            get
            {
                return _name;
            }            
            set
            {
                // Assigning the current name again returns before the write; in either case the
                // field ends up holding the assigned value.
                if (value == _name)
                {
                    return;
                }

                _name = value;
            }
        }        

        /// <summary>
        /// 类型
        /// </summary>
        private string _type;

        /// <summary>
        /// 引用名称
        /// </summary>
        private string _name;
    }
}
