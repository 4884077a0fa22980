/*
 * One clause of a condition, stored as seven independent strings: a symbol before it, a source and
 * a source name, an operator, a value, a symbol after it, and a logic relation. Nothing here
 * combines or checks them. Every property is a plain field, null until set, with no change
 * reporting.
 */
using System.Xml.Serialization;
using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Process.Common
{   
    /// <summary>
    /// 条件项
    /// </summary>
    public class ConditionItem : ValueChangedNotifier
    {
        /// <summary>
        /// 条件前符号
        /// </summary>
        public string BeforeSymbol
        {
            get
            {
                return _beforeSymbol;
            }
            set
            {
                _beforeSymbol = value;
            }
        }

        /// <summary>
        /// 条件来源
        /// </summary>
        public string Source
        {
            get
            {
                // Source and SourceName are stored separately, and setting one does not update the
                // other.
                return _source;
            }
            set
            {
                _source = value;
            }
        }

        /// <summary>
        /// 条件来源名称
        /// </summary>
        public string SourceName
        {
            get
            {
                return _sourceName;
            }
            set
            {
                _sourceName = value;
            }
        }

        /// <summary>
        /// 条件操作符
        /// </summary>
        public string Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                _operator = value;
            }
        }

        /// <summary>
        /// 条件值
        /// </summary>
        public string Value
        {
            // Unlike Expression.Value, this property carries no not-null-or-empty validator, so an
            // empty value is kept as is.
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// 条件后符号
        /// </summary>
        public string AfterSymbol
        {
            get
            {
                return _afterSymbol;
            }
            set
            {
                _afterSymbol = value;
            }
        }

        /// <summary>
        /// 条件关系
        /// </summary>
        public string Logic
        {
            get
            {
                return _logic;
            }
            set
            {
                _logic = value;
            }
        }        

        #region 私有字段

        /// <summary>
        /// The backing fields hold values exactly as assigned, including null or empty strings;
        /// nothing is trimmed or checked on set.
        /// </summary>
        private string _beforeSymbol;

        private string _source;

        private string _sourceName;

        private string _operator;

        private string _value;

        private string _afterSymbol;

        private string _logic;

        private string _lang;

        #endregion
    }
}
