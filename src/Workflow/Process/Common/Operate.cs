/*
 * Describes a user operation: multi-language name, result and remark texts, a UI expression, an
 * action expression, and confirm and hotkey flags. Name, Result and Remark each read and write the
 * current UI culture's entry in their MultiLangName. The same Operate can therefore show different
 * text under different cultures.
 */
using System;

using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;


namespace VALRELIO.Workflow.Process.Common
{
    public class Operate : ValueChangedNotifier
    {
        private MultiLangName _names = new MultiLangName();
        private MultiLangName _results = new MultiLangName();
        private MultiLangName _remarks = new MultiLangName();

        private bool _confirm = false;
        private bool _hotkey = false;

        // 用户交互界面表达式
        // 用户打开的用户界面、弹出框等
        private Expression _ui = new Expression(null);
        // 用户操作可执行的操作命令，后处理脚本等
        private Expression _action = new Expression(null);

        public Operate()
            : base()
        {
            // Names, UI and Action are reported as field values, with null as the prior value.
            OnProcessObjectFieldChanged(null, this._names, "Names");
            OnProcessObjectFieldChanged(null, this._ui, "UI");
            OnProcessObjectFieldChanged(null, this._action, "Action");
        }

        public MultiLangName Names
        {
            get { return this._names; }
        }

        public string Name
        {
            // The empty lang argument makes GetValue use the current UI culture; a missing entry
            // gives null.
            get { return this._names.GetValue(""); }
            // Setting null or empty removes the current culture's name.
            set { this._names.SetValue(value); }
        }

        public MultiLangName Results
        {
            get { return this._results; }
        }

        public string Result
        {
            get { return this._results.GetValue(""); }
            // Same current-culture rule as Name, applied to the results.
            set { this._results.SetValue(value); }
        }

        public MultiLangName Remarks
        {
            get { return this._remarks; }
        }

        public string Remark
        {
            get { return this._remarks.GetValue(""); }
            set { this._remarks.SetValue(value); }
        }

        public Expression UI
        {
            get { return this._ui; }
            set { this._ui = value; }
        }

        public Expression Action
        {
            get { return this._action; }
            set { this._action = value; }
        }

        public bool Confirm
        {
            get { return this._confirm; }
            set { this._confirm = value; }
        }

        public bool Hotkey
        {
            get { return this._hotkey; }
            set { this._hotkey = value; }
        }
    }
}
