/*
 * Shared base for rules that address user tasks: localized topic and content, a priority
 * expression, executor and executor-range lists, a UI definition, operations, tips, and task
 * attributes keyed by name. BaseUserRule2, CCRule, NoticeRule and TipsRule build on these members.
 * The child collections are created with the object and passed to OnProcessObjectFieldChanged in
 * the constructor. Among these collections, only Operates can be replaced later, and its setter
 * reports that change as well.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Rules
{
    public class BaseUserRule : Rule
    {
        private MultiLangExpression _topics = new MultiLangExpression();
        private MultiLangExpression _content = new MultiLangExpression();
        private Expression _priority = new Expression();
        /// <summary>
        /// Plain number with no checks; zero is the default, and nothing here ties it to the length
        /// of Executors.
        /// </summary>
        private int _executorCount = 0;
        private ProcessList<Executor> _executors = new ProcessList<Executor>();
        private ProcessList<Executor> _executorRanges = new ProcessList<Executor>();
        private UI _ui = new UI();
        private ProcessList<Operate> _operates = new ProcessList<Operate>();
        private Expression _tips = new Expression();
        private ProcessDictionary<string,TaskAttribute> _taskAttributes = new ProcessDictionary<string,TaskAttribute>();

        public BaseUserRule()
        {
            OnProcessObjectFieldChanged(null, _executors, "Executors");
            OnProcessObjectFieldChanged(null, _executorRanges, "ExecutorRanges");
            OnProcessObjectFieldChanged(null, _ui, "UI");
            OnProcessObjectFieldChanged(null, _operates, "Operates");
            OnProcessObjectFieldChanged(null, _taskAttributes, "TaskAttributes");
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

        public string ExecutorExpression
        {
            get
            {
                // Built by Executor.GetListExpression from the current list on every read, so it
                // reflects executors added after construction.
                return Executor.GetListExpression(_executors);
            }
        }

        public string ExecutorRangeExpression
        {
            get
            {
                return Executor.GetListExpression(_executorRanges);
            }
        }

        public int ExecutorCount
        {
            get { return _executorCount; }
            set { _executorCount = value; }
        }


        public ProcessList<Executor> Executors
        {
            get { return _executors; }
        }

        public void AddExecutor(Executor value)
        {
            _executors.Add(value);
        }

        public ProcessList<Executor> ExecutorRanges
        {
            get { return _executorRanges; }
        }

        public void AddExecutorRange(Executor value)
        {
            _executorRanges.Add(value);
        }

        public UI UI
        {
            get { return _ui; }
            set
            {
                _ui = value;
            }
        }

        [ProcessListValidator(false)]
        public ProcessList<Operate> Operates
        {
            get { return _operates; }
            set
            {
                // Assigning the list already held does nothing; otherwise the old and new lists
                // are both passed to OnProcessObjectFieldChanged.
                if (Equals(value, _operates))
                {
                    return;
                }

                var oldValue = _operates;
                _operates = value;
                OnProcessObjectFieldChanged(oldValue, value, "Triggers");
            }
        }

        public Expression Tips
        {
            get { return _tips; }
        }

        public void AddTaskAttribute(TaskAttribute attribute)
        {
            // Keyed by attribute.Key, so a null attribute throws NullReferenceException before the
            // dictionary is touched.
            _taskAttributes.Add(attribute.Key, attribute);
        }

        [ObjectDictionaryValidator]
        public ProcessDictionary<string, TaskAttribute> TaskAttributes
        {
            get { return _taskAttributes; }
        }
    }
}
