/*
 * Stores one Name entry per language code in a dictionary keyed by that code. SetValue and
 * GetValue default to the current UI culture name and treat an empty value as deleting that
 * language's entry. AddObject and GetObject use the language exactly as given.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Common
{
    public class MultiLangName : ValueChangedNotifier
    {
        private ProcessDictionary<string, Name> _values
            = new ProcessDictionary<string, Name>(false);

        public MultiLangName()
            : base()
        {
            OnProcessObjectFieldChanged(null, this._values, "Values");
            IgnoreObjectPathName = true;
        }  

        public void SetValue(string value, string lang = "")
        {
            if (string.IsNullOrEmpty(lang))
            {
                // So SetValue("Approve") under a zh-CN UI culture stores or updates the "zh-CN"
                // entry.
                lang = CultureInfo.CurrentUICulture.Name;
            }

            if (string.IsNullOrEmpty(value))
            {
                // Nothing happens if that language has no entry.
                if (this._values.ContainsKey(lang))
                {
                    this._values.Remove(lang);
                }
            }
            else
            {
                if (this._values.ContainsKey(lang))
                {
                    // Updates the existing Name object rather than replacing it.
                    this._values[lang].Value = value;
                }
                else
                {
                    Name e = new Name();
                    e.Lang = lang;
                    e.Value = value;
                    this._values.Add(e.Lang, e);
                }
            }
        }

        public string GetValue(string lang = "")
        {
            if (string.IsNullOrEmpty(lang))
            {
                lang = CultureInfo.CurrentUICulture.Name;
            }

            // A language with no entry gives null; there is no fallback to another language.
            if (this._values.ContainsKey(lang))
            {
                return this._values[lang].Value;
            }
            return null;
        }

        public void AddObject(Name name)
        {
            // The key comes from name.Lang, which is neither checked nor defaulted.
            this._values.Add(name.Lang, name);
        }

        public void AddObject2(string lang, string value)
        {
            Name e = new Name();
            e.Lang = lang;
            e.Value = value;

            AddObject(e);
        }

        public Name GetObject(string lang)
        {
            // Unlike in GetValue, an empty lang is not replaced by the culture name.
            if (_values.ContainsKey(lang))
            {
                return _values[lang];
            }
            return null;
        }

        [ObjectDictionaryValidator]
        public ProcessDictionary<string, Name> Values
        {
            get
            {
                return this._values;
            }
        }
        
        public void Clear()
        {
            _values.Clear();
        }
    }
}
