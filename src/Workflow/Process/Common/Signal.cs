/*
 * A named signal with a value and a list of SignalParameter entries. The list is validated item by
 * item and for repeated ValueName. Enabled depends only on whether Value is set.
 */
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;


namespace VALRELIO.Workflow.Process.Common
{
    public class SignalParameter : Parameter
    {
        public SignalParameter()
        {
        }
    }

    public class Signal : NamedValue
    {
        private ProcessList<SignalParameter> _parameters = new ProcessList<SignalParameter>(false);

        public Signal()
            : base()
        {
            // Reports the parameter list as the Parameters field at construction.
            OnProcessObjectFieldChanged(null, this._parameters, "Parameters");
        }

        public void AddParameter(SignalParameter parameter)
        {
            this._parameters.Add(parameter);
        }

        [ProcessListValidator(false)]
        [ProcessListRepeatValidator("ValueName", false)]
        public ProcessList<SignalParameter> Parameters
        {
            get { return this._parameters; }
        }

        public new string Name
        {
            get
            {
                // Name and Value redeclare NamedValue's members and pass through to them.
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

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

        public bool Enabled
        {
            get
            {
                // A null or empty Value means disabled; any other text, even whitespace, enables
                // the signal.
                if (string.IsNullOrEmpty(this.Value))
                {
                    return false;
                }
                return true;
            }
        }
    }
}
