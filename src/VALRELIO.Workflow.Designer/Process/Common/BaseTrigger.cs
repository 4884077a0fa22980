/*
 * A trigger definition with an action string, a mode string and a list of attached objects, all
 * unset or empty after construction. Action and Mode are plain settable fields. Objects has no
 * setter, so callers fill the list created with the instance instead of replacing it. No change
 * reporting happens here.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 触发器
    /// </summary>    
    public class BaseTrigger : ValueChangedNotifier
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        public string Action
        {
            get
            {
                return _action;
            }
            set
            {
                _action = value;
            }
        }

        /// <summary>
        /// 操作方式
        /// </summary>
        public string Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
            }
        }    
    

        /// <summary>
        /// 触发器中附件的对象
        /// </summary>
        public List<object> Objects
        {
            get
            {
                // Never null on a new instance: the field initializer creates an empty list, and
                // callers add to it in place.
                return _objects;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseTrigger()
        {            
        }

        #region 私有字段

        /// <summary>
        /// 操作类型
        /// </summary>
        private string _action;

        /// <summary>
        /// 操作方式
        /// </summary>
        private string _mode;

        /// <summary>
        /// 触发器中附件的对象
        /// </summary>
        private List<object> _objects = new List<object>();
        #endregion
    }
}
