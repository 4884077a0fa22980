/*
 * A notification setting: a mode, a list of receiver executors, and per-language TipsItem entries
 * keyed by language code. Enabled depends only on Mode being set, and Clear resets mode, items and
 * receivers together. Item always uses the current UI culture. GetItem uses a given language and
 * falls back to that culture only when none is given.
 */
using System.Globalization;

using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;


namespace VALRELIO.Workflow.Process.Common
{
    public class Tips : ValueChangedNotifier
    {
        private string _mode;

        private ProcessList<Executor> _receivers = new ProcessList<Executor>(false);
        private ProcessDictionary<string, TipsItem> _items = new ProcessDictionary<string, TipsItem>(false);

        public Tips()
            : base()
        {
            // Both collections are reported as fields, with null as the prior value.
            OnProcessObjectFieldChanged(null, this._receivers, "Receivers");
            OnProcessObjectFieldChanged(null, this._items, "Items");
        }

        public bool Enabled
        {
            get
            {
                // Receivers and items do not affect this; an empty Mode disables tips.
                return !string.IsNullOrEmpty(this._mode);
            }
        }

        /// <summary>
        /// 提示方式
        /// 1）SMS=短消息方式
        /// 2）Email=EMail
        /// 3）IM=即时消息IM
        /// 4）WEB=web页面所也提示
        /// </summary>
        public string Mode
        {
            get { return this._mode; }
            set { this._mode = value; }
        }

        /// <summary>
        /// 提示接收者
        /// </summary>
        public string ReceiverExpression
        {
            get
            {
                // Built by Executor.GetListExpression from the current receiver list on each read.
                return Executor.GetListExpression(this._receivers);
            }
        }

        /// <summary>
        /// 提示接收者
        /// </summary>
        [ProcessListValidator(false)]
        public ProcessList<Executor> Receivers
        {
            get
            {
                return this._receivers;
            }
        }

        public void AddTipsItem(TipsItem item)
        {
            // Keyed by item.Lang as given, with no culture fallback.
            _items.Add(item.Lang, item);
        }

        /// <summary>
        /// 提示列表
        /// </summary>
        [ObjectDictionaryValidator]
        public ProcessDictionary<string, TipsItem> Items
        {
            get { return this._items; }
        }  

        public TipsItem Item
        {
            get 
            {
                // With no items, or none for the current culture such as "fr-FR", this gives null.
                if (this.Items.Count == 0 
                    || !this.Items.ContainsKey(CultureInfo.CurrentUICulture.Name))
                {
                    return null; 
                }
                return this.Items[CultureInfo.CurrentUICulture.Name];
            }
        }

        public TipsItem GetItem(string lang = "")
        {
            if (string.IsNullOrEmpty(lang))
            {
                lang = CultureInfo.CurrentUICulture.Name;
            }

            if (this._items.ContainsKey(lang))
            {
                return _items[lang];
            }
            return null;
        }

        public void Clear()
        {
            // Clears the collections in place, so references held elsewhere see them empty.
            this._mode = null;
            this._items.Clear();
            this._receivers.Clear();
        }
    }
}
