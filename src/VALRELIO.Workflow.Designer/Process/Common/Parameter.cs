/*
 * A named value with an extra value-name string. Name and Value are redeclared with new and
 * forward to the base properties, so they read and write the same storage as NamedValue.Name and
 * the inherited Value.
 */
using System.Xml.Serialization;

namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 常规参数
    /// </summary>   
    public class Parameter : NamedValue
    {
        /// <summary>
        /// 值名称
        /// </summary>
        public string ValueName
        {
            get
            {
                return _valueName;
            }
            set
            {
                _valueName = value;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public new string Name
        {
            get
            {
                // This goes through NamedValue.Name, so reassigning the same name still takes that
                // setter's early return.
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// 值
        /// </summary>
        public new string Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// 值名称
        /// </summary>
        private string _valueName;
    }
}
