/*
 * A named value with an extra code and description, both plain strings. Inside this namespace the
 * simple name Attribute refers to this class rather than to System.Attribute, because members of
 * the enclosing namespace take precedence over the using System directive.
 */
using System;
using System.Xml.Serialization;

namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 属性
    /// </summary>       
    public class Attribute : NamedValue
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// 说明
        /// </summary>
        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                this._description = value;
            }
        }

        /// <summary>
        /// 编码
        /// </summary>
        private string _id;

        /// <summary>
        /// 说明
        /// </summary>
        private string _description;
    }
}
