/*
 * Rule that governs advancing a task. It holds an advance condition defaulting to "true",
 * multi-language error messages, three UnitsRef targets (predefined, jump, adhoc), and flags named
 * Force, WaitParallel, JoinParallel, CancelParallel and CacheControl. Only AdvanceCondition has a
 * setter that reports changes. The unit refs and the message set are fixed instances that callers
 * fill in place.
 */
using System;

using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Rules
{
    public class AdvanceRule : Rule
    {
        /// <summary>
        /// Starts as Condition("true"), the same default the base Rule uses for its Condition.
        /// </summary>
        private Condition _advanceCondition = new Condition("true");

        private MultiLangExpression _erroMessages = new MultiLangExpression();

        /// <summary>
        /// These have no setters; callers edit the target refs through these instances.
        /// </summary>
        private UnitsRef _predefined = new UnitsRef();
        private UnitsRef _jump = new UnitsRef();
        private UnitsRef _adhoc = new UnitsRef();

        private bool _force = false;
        private bool _waitParallel = false;
        private bool _joinParallel = false;
        private bool _cancelParallel = false;

        private bool _cacheControl = false;

        public AdvanceRule()
        {
            // Both initial objects are reported as field changes from null, matching what the
            // AdvanceCondition setter reports for later replacements.
            OnProcessObjectFieldChanged(null, _advanceCondition, "AdvanceCondition");
            OnProcessObjectFieldChanged(null, _erroMessages, "ErrorMessages");
        }

        [ProcessObjectValidator("", false)]
        public Condition AdvanceCondition
        {
            get
            {
                return _advanceCondition;
            }
            set
            {
                // object.Equals returns true for the same reference and otherwise defers to
                // Condition's Equals; an equal value leaves both the field and the notification
                // untouched. Otherwise the old condition is kept so the change report carries both
                // the old and the new value.
                if (object.Equals(value, _advanceCondition))
                {
                    return;
                }

                Condition oldCondition = _advanceCondition;

                _advanceCondition = value;
                
                
                OnProcessObjectFieldChanged(oldCondition, value, "AdvanceCondition");
            }
        }

        /// <summary>
        /// Appends to the single MultiLangExpression instance that ErrorMessages returns.
        /// </summary>
        public void AddErrorMessage(Expression expr)
        {
            _erroMessages.AddObject(expr);
        }

        [AdvanceConditionErrorMessagesValidator()]
        [ProcessObjectValidator("", false)]
        public MultiLangExpression ErrorMessages
        {
            get
            {
                return _erroMessages;
            }
        }

        public bool Force
        {
            get
            {
                return _force;
            }
            set
            {
                _force = value;
            }
        }

        public UnitsRef Adhoc
        {
            get
            {
                return _adhoc;
            }
        }

        public UnitsRef Jump
        {
            get
            {
                return _jump;
            }
        }

        public UnitsRef Predefined
        {
            get
            {
                return _predefined;
            }
        }

        public bool JoinParallel
        {
            get
            {
                return _joinParallel;
            }
            set
            {
                _joinParallel = value;
            }
        }

        public bool WaitParallel
        {
            get
            {
                return _waitParallel;
            }
            set
            {
                _waitParallel = value;
            }
        }

        public bool CancelParallel
        {
            get
            {
                return _cancelParallel;
            }
            set
            {
                _cancelParallel = value;
            }
        }

        public bool CacheControl
        {
            get { return _cacheControl; }
            set { _cacheControl = value; }
        }
    }
}
