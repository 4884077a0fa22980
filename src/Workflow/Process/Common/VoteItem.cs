/*
 * One vote option: a selected flag, per-language option text, a trigger name and a weight string.
 * Value reads and writes the option text for the current UI culture.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;


namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 表决项
    /// </summary>
    public class VoteItem : ValueChangedNotifier
    {
        private bool _selected;

        private string _trigger;
        private string _proport;

        private MultiLangName _values = new MultiLangName();

        public VoteItem()
            : base()
        {
            // Reports the text collection as the Values field, with null as the prior value.
            OnProcessObjectFieldChanged(null, this._values, "Values");
        }

        public bool Selected
        {
            get { return this._selected; }
            set { this._selected = value; }
        }

        [ProcessObjectValidator("", false)]
        public MultiLangName Values
        {
            get { return this._values; }
        }

        public string Value
        {
            get
            {
                // Null when the option has no text in the current culture.
                return this.Values.GetValue("");
            }
            set
            {
                // Null or empty removes the current culture's text.
                this.Values.SetValue(value);
            }
        }


        /// <summary>
        /// 赞成、否决、弃权、弃权对应的触发器名称
        /// </summary>
        public string Trigger
        {
            get { return this._trigger; }
            set { this._trigger = value; }
        }

        /// <summary>
        /// 发起人拥有投票的权重
        /// </summary>
        public string Proport
        {
            // Kept as text; nothing here parses it as a number.
            get { return this._proport; }
            set { this._proport = value; }
        }
    }
}
