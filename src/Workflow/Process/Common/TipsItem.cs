/*
 * One language's notification text: a language code, a subject, a content body and a list of
 * hotkeys. Hotkeys are validated individually and for repeated Name and Lang pairs. Replacing the
 * list reports the change.
 */
using System;

using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;


namespace VALRELIO.Workflow.Process.Common
{
    public class TipsItem : ValueChangedNotifier
    {
        private string _lang;
        private string _topics;
        private string _content;

        private string _createTask;

        private ProcessList<Hotkey> _hotkeys = new ProcessList<Hotkey>(false);

        public TipsItem()
            : base()
        {
            // Reports the initial hotkey list as the Hotkeys field, with null as the prior value.
            OnProcessObjectFieldChanged(null, this._hotkeys, "Hotkeys");
        }

        public string Lang
        {
            // Tips uses this value as the dictionary key when the item is added.
            get { return this._lang; }
            set { this._lang = value; }
        }

        /// <summary>
        /// 提示，主题（公告标题，邮件标题）
        /// </summary>
        public string Topics
        {
            get
            {
                return this._topics;
            }
            set
            {
                this._topics = value;
            }
        }

        /// <summary>
        /// 提示内容
        /// </summary>
        public string Content
        {
            get
            {
                return this._content;
            }
            set
            {
                this._content = value;
            }
        }

        [ProcessListRepeatValidator(new string[] { "Name", "Lang" }, false)]
        [ProcessListValidator(false)]
        public ProcessList<Hotkey> Hotkeys
        {
            get
            {
                return this._hotkeys;
            }
            set
            {
                // Assigning the same list, or one equal by object.Equals, returns without
                // reporting.
                if (object.Equals(value, this._hotkeys))
                {
                    return;
                }
                // Keeps the old list so the change report carries both lists.
                ProcessList<Hotkey> y = this._hotkeys;
                this._hotkeys = value;
                this.OnProcessObjectFieldChanged(y, value, "Hotkeys");
            }
        }
    }
}
