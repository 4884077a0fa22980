/*
 * Defines StartRule, the settings used when a process instance starts, and CallActivityRule, which
 * extends it with one extra string. StartRule holds localized topic and content, a priority,
 * process-instance attributes keyed by name, a Calendar, a list of urgers and a UnitsRef of
 * predefined units; the last four are passed to OnProcessObjectFieldChanged when the rule is
 * built. None of these child objects has a setter, so callers fill them in place through the
 * getters and the Add methods.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Rules
{
    public class StartRule : Rule
    {
        private MultiLangExpression _topics = new MultiLangExpression();
        private MultiLangExpression _content = new MultiLangExpression();
        private Expression _priority = new Expression();
        private ProcessDictionary<string, TaskAttribute> _piAttributes = new ProcessDictionary<string, TaskAttribute>();
        private Calendar _calendar = new Calendar();
        private ProcessList<Executor> _urgers = new ProcessList<Executor>();
        private UnitsRef _predefined = new UnitsRef();

        public StartRule()
        {
            // The attribute dictionary is reported under the name "ProcessInstanceAttributes",
            // which differs from the PIAttributes property name.
            OnProcessObjectFieldChanged(null, _piAttributes, "ProcessInstanceAttributes");
            OnProcessObjectFieldChanged(null, _calendar, "Calendar");
            OnProcessObjectFieldChanged(null, _predefined, "Predefined");
            OnProcessObjectFieldChanged(null, _urgers, "Urgers");
        }

        [ProcessObjectValidator("", false)]
        public MultiLangExpression Topics
        {
            get { return _topics; }
        }

        [ProcessObjectValidator("", false)]
        public MultiLangExpression Content
        {
            get { return _content; }
        }

        public Expression Priority
        {
            get { return _priority; }
        }

        public void AddPIAttribute(TaskAttribute attribute)
        {
            // Keyed by attribute.Key; a null attribute throws NullReferenceException.
            _piAttributes.Add(attribute.Key, attribute);
        }

        [ObjectDictionaryValidator]
        public ProcessDictionary<string, TaskAttribute> PIAttributes
        {
            get { return _piAttributes; }
        }

        [ProcessObjectValidator("", false)]
        public Calendar Calendar
        {
            get { return _calendar; }
        }

        public void AddUrger(Executor value)
        {
            _urgers.Add(value);
        }

        /// <summary>
        /// 催办人规则的定义
        /// </summary>
        [ProcessListValidator(false)]
        public ProcessList<Executor> Urgers
        {
            get { return _urgers; }
        }

        public UnitsRef Predefined
        {
            get { return _predefined; }
        }

        public string UrgerExpression
        {
            // Recomputed from the urger list on every read.
            get { return Executor.GetListExpression(_urgers); }
        }
    }

    public class CallActivityRule : StartRule
    {

        private string _instnaces = null;

        public string Instnaces
        {
            get { return _instnaces; }
            // Stored as given, with no parsing or checks.
            set { _instnaces = value; }
        }


    }
}
