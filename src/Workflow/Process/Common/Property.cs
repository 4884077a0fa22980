/*
 * A named, typed parameter with an ID, a required flag, a default value, a description and a Kind
 * string. Kind holds comma-separated role words, and IsInput and IsOutput read and edit the
 * "input" and "output" words in it. Validation messages name the property by its Name, or by its
 * ID when Name is empty.
 */
using System;

using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;
using System.Xml.Serialization;


namespace VALRELIO.Workflow.Process.Common
{
    public class Property : NamedValue
    {
        private string _id;
        private bool _must;
        private string _defaultValue;
        private string _description; 

        private string _kind;

        [ProcessNotNullOrEmptyValidator(false)]
        public string ID
        {
            get { return this._id; }
            set
            {
                if (value == this._id)
                {
                    return;
                }
                this._id = value;
            }
        }

        public bool Must
        {
            get { return this._must; }
            set { this._must = value; }
        }

        public string DefaultValue
        {
            get { return this._defaultValue; }
            set { this._defaultValue = value; }
        }

        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        public string Kind  // 输入输出参数类型  input output call-return
        {
            get { return this._kind; }
            set { this._kind = value; }
        }

        public bool IsInput
        {
            get
            {
                // A null or empty Kind means neither input nor output.
                if (string.IsNullOrEmpty(this.Kind))
                {
                    return false;
                }

                // A substring test, so any Kind text containing "input" counts, whatever else is
                // listed.
                if (this.Kind.Contains("input"))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    if (string.IsNullOrEmpty(this.Kind))
                    {
                        this.Kind = "input";
                    }
                    else
                    {
                        // Appends only when missing: "output" becomes "output,input", and setting
                        // true a second time leaves it unchanged.
                        if (!this.Kind.Contains("input"))
                        {
                            this.Kind += ",input";
                        }
                    }
                }
                else
                { 
                    if (string.IsNullOrEmpty(this.Kind))
                    {
                        return;
                    }
                    else if (this.Kind.Equals("input"))
                    {
                        // An exact "input" Kind is cleared to null rather than left as an empty
                        // string.
                        this.Kind = null;
                    }
                    else
                    {
                        // Splits on commas, drops parts equal to "input" after trimming, and
                        // rejoins the rest. For example, "output, input" gives "output"; the kept
                        // parts are rejoined untrimmed.
                        this.Kind = string.Join(",", Array.FindAll(this.Kind.Split(','), k => k.Trim() != "input"));
                    }
                }
            }
        }

        public bool IsOutput
        {
            get
            {
                if (string.IsNullOrEmpty(this.Kind))
                {
                    return false;
                }

                // Same substring rule as IsInput, checking for "output".
                if (this.Kind.Contains("output"))
                {
                    return true;
                }
                return false;
            }

            set
            {
                if (value)
                {
                    if (string.IsNullOrEmpty(this.Kind))
                    {
                        this.Kind = "output";
                    }
                    else
                    {
                        if (!this.Kind.Contains("output"))
                        {
                            // Appends ",output" when missing, so "input" becomes "input,output".
                            this.Kind += ",output";
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(this.Kind))
                    {
                        return;
                    }
                    else if (this.Kind.Equals("output"))
                    {
                        this.Kind = null;
                    }
                    else
                    {
                        // Removes trimmed "output" parts; for example, "input,output" becomes
                        // "input". An exact "output" Kind is set to null just above.
                        this.Kind = string.Join(",", Array.FindAll(this.Kind.Split(','), k => k.Trim() != "output"));
                    }
                }
            }
        }

        public override string  GetValidatorName()
        {
            // Falls back to ID when Name is null or empty, so a property with only the ID "p1" is
            // reported as "p1".
            string name = this.Name;
            if (string.IsNullOrEmpty(name))
            {
                name = this.ID;
            }
            return name;
        }

        [ProcessNotNullOrEmptyValidator(false)]
        public new string Name
        {
            // Redeclared to carry the non-empty validator; values pass through to NamedValue.
            get { return base.Name; }
            set { base.Name = value; }
        }

        /// <summary>
        /// 类型，1）string,buffer,datetime,number
        ///       2）array<reference>
        ///        reference可以parameter.xxx，表示其他参数的参数值
        ///                 也可以data.xxx.xxx, 表示业务数据参数
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
        public new string Type
        {
            get
            {
                // Passes through to NamedValue.Type; only the validator attribute is added here.
                return base.Type;
            }
            set
            {
                base.Type = value;
            }
        } 
    }
}
