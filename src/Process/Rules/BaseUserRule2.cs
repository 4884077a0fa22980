/*
 * Adds execution settings to BaseUserRule: an execute mode defaulting to "paralle", a preempt mode
 * defaulting to "open", a FinishRage number defaulting to 100, and a Calendar of limits and
 * warnings that is reported in the constructor and has no setter.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Rules
{
    public class BaseUserRule2 : BaseUserRule
    {
        private string _executeMode = "paralle";
        private string _preemptMode = "open";
        private int _finishRage = 100;
        private Calendar _calendar = new Calendar();

        public BaseUserRule2()
        {
            OnProcessObjectFieldChanged(null, _calendar, "Calendar");
        }

        public string ExecuteMode
        {
            get { return _executeMode; }
            set { _executeMode = value;}
        }

        public string PreemptMode
        {
            get { return _preemptMode; }
            set { _preemptMode = value; }
        }

        public int FinishRage
        {
            get { return _finishRage; }
            set { _finishRage = value; }
        }

        [ProcessObjectValidator("", false)]
        public Calendar Calendar
        {
            get { return _calendar; }
        }
    }
}
