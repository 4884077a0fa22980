/*
 * A named, language-tagged expression whose value holds its content. The name falls back to the
 * value when it is unset, and Enabled means the value is non-empty. Clear is virtual, and
 * Condition and MultiInstance override it to restore their own defaults or reset extra state.
 */
using System.Xml.Serialization;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 表达式
    /// </summary>    
    public class Expression : ValueChangedNotifier
    {
        #region 构造与析构

        /// <summary>
        /// 构造函数
        /// </summary>
        public Expression(string defaultValue = null)
        {
            // The same default seeds both name and value, so new Expression("x") has Name and
            // Value "x"; with no argument both are null.
            this._name = defaultValue;
            this._value = defaultValue;
        }

        #endregion

        #region 公共属性       

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                // Null and empty names both fall back to Value: after Name = "" on an expression
                // whose value is "x", Name reads "x". The fallback applies only when reading, and
                // _name stays empty.
                if (string.IsNullOrEmpty(_name))
                {
                    return Value;
                }

                return _name;
            }
            set
            {
                _name = value;
            }
        }        
        
        /// <summary>
        /// 内容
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
                _value = value;
            }
        }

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
        /// 清除
        /// </summary>
        public virtual void Clear()
        {
            this._name = null;
            this._lang = null;
            this._value = null;
        }

        /// <summary>
        /// 是否设置
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Subtypes that hide this property with new leave this version in force for
                // callers that hold an Expression reference.
                return !string.IsNullOrEmpty(this.Value);
            }
        }

        #endregion        

        #region 私有字段

        /// <summary>
        /// 名称
        /// </summary>
        private string _name;

        /// <summary>
        /// 内容
        /// </summary>
        private string _value;

        /// <summary>
        /// 语言
        /// </summary>
        private string _lang;

        #endregion
    }
}
