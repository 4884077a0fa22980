/*
 * A multi-instance setting held as an expression value plus an execute mode. The constructor turns
 * on IgnoreObjectPathName. The setting counts as enabled when Value is non-empty, and ByExecutor
 * is derived from substrings found in Value. Clear resets the base fields and the mode together.
 */
using System;
using System.Xml.Serialization;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 多实例配置
    /// </summary>     
    public class MultiInstance : Expression
    {
        public MultiInstance()
            : base()
        {
            this.IgnoreObjectPathName = true;
        }

        public new bool Enabled
        {
            get
            {
                return !string.IsNullOrEmpty(this.Value);
            }
        }

        /// <summary>
        /// 是否根据执行者
        /// </summary>
            public bool ByExecutor
            {
                get 
                {
                    // The checks are case-sensitive substring tests anywhere in Value, so a value
                    // such as "x.ByOrgY" also matches; a null Value gives false without calling
                    // Contains.
                    return Value != null && (Value.Contains("ByTE") || Value.Contains("ByTaskExecutor") || Value.Contains("ByExecutor") || Value.Contains("ByPerson") || Value.Contains("ByOrg") || Value.Contains("ByUser")); 
                }
            }

        /// <summary>
        /// 实例模式
        /// </summary>
        public string ExecuteMode
        {
            get
            {
                return _executeMode;
            }
            set
            {
                _executeMode = value;
            }
        }

        public override void Clear()
        {
            // The base reset clears name, language and value before the mode is cleared here, so
            // after Clear both Enabled and ByExecutor are false.
            base.Clear();

            _executeMode = null;
        }

        /// <summary>
        /// 内容
        /// </summary>
        public new string Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public new string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// 实例模式
        /// </summary>        
        private string _executeMode;
    }
}
