/*
 * A condition expression that defaults to the literal "true" and carries a list of condition
 * items. Clear returns it to that default rather than to nulls, and the hiding Enabled property
 * treats that default as not set.
 */
using System;
using System.Xml.Serialization;
using VALRELIO.Workflow.Process.Validators;


namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 条件
    /// </summary>    
    public class Condition : Expression
    {
        public Condition(string defaultValue = "true")
            : base(defaultValue)
        {
            this.OnProcessObjectFieldChanged(null, this._items, "Items");
        }

        /// <summary>
        /// 条件项目列表
        /// </summary>
        [ProcessListValidator(false)]
        public ProcessList<ConditionItem> Items
        {
            get
            {
                return _items;
            }
        }        

        public override void Clear()
        {
            // Resets to the state the constructor produces: name and value "true" and no language.
            // The items are emptied in place rather than replaced with a new list.
            this.Name = "true";
            this.Lang = null;
            this.Value = "true";
            this._items.Clear();
        }

        /// <summary>
        /// 内容
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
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

        public new bool Enabled
        {
            get 
            {
                // This property hides Expression.Enabled instead of overriding it. As a result, a
                // Condition whose value is "true" reports enabled when read through an Expression
                // reference, but not when read through a Condition reference.
                if (string.IsNullOrEmpty(Value))
                {
                    return false;
                }

                // string.Equals is ordinal and case-sensitive here, so a value of "True" counts as
                // enabled.
                if (Value.Equals("true"))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 条件项目列表
        /// </summary>
        private ProcessList<ConditionItem> _items = new ProcessList<ConditionItem>(false);
    }
}
