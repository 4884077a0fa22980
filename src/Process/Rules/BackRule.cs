/*
 * Settings for a back rule: a condition, localized error messages, an explicit list of target
 * units or a range keyword, a keyword for how to advance afterwards, and several flags. The range
 * and advance keywords are kept as plain strings and decoded by substring tests in the To* and
 * ThenAdvanceTo* properties, so one string can turn on several of them. The constructor passes the
 * condition and message objects to OnProcessObjectFieldChanged with a null old value, as the other
 * rule classes do for each child object they own.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Rules
{
    public class BackRule : Rule
    {
        /// <summary>
        /// Defaults to the expression "true", so a new rule has no restricting condition until the
        /// condition is edited.
        /// </summary>
        private Condition _backCondition = new Condition("true");
        private MultiLangExpression _erroMessages = new MultiLangExpression();
        private List<Unit> _toUnits = new List<Unit>();
        /// <summary>
        /// Range keyword read by ToRoot, ToAll and ToPrev; the default "root" makes ToRoot true and
        /// the other two false.
        /// </summary>
        private String _toRange = "root";
        /// <summary>
        /// Advance keyword read by the ThenAdvanceTo* properties; the default "me" makes only
        /// ThenAdvanceToMe true.
        /// </summary>
        private String _thenAdvanceTo = "me";
        private bool _force = true;

        private bool _cancelParallel = false;
        private bool _fillParallel = false;
        private bool _cacheControl = false;
        private String _tips;

        public BackRule()
        {
            OnProcessObjectFieldChanged(null, _backCondition, "BackCondition");
            OnProcessObjectFieldChanged(null, _erroMessages, "ErrorMessages");
        }

        [ProcessObjectValidator("", false)]
        public Condition BackCondition
        {
            get { return _backCondition; }
        }

        public void AddErrorMessage(Expression expr)
        {
            _erroMessages.AddObject(expr);
        }

        [ProcessObjectValidator("", false)]
        public MultiLangExpression ErrorMessages
        {
            get { return _erroMessages; }
        }

        /// <summary>
        /// The validator is given both ToUnits and ToRange, so the explicit unit list and the range
        /// keyword are checked together.
        /// </summary>
        [ProcessNotNullInAllValidator(new[] { "ToUnits", "ToRange" }, false, true)]
        public List<Unit> ToUnits
        {
            get { return _toUnits; }
        }

        public string ToRange
        {
            get { return _toRange; }
            set
            {
                _toRange = value;
            }
        }

        [ProcessNotNullOrEmptyValidator(false)]
        public string ThenAdvanceMode
        {
            get { return _thenAdvanceTo; }
            set
            {
                _thenAdvanceTo = value;
            }
        }

        public bool Force
        {
            get { return _force; }
            set { _force = value; }
        }


        public bool CancelParallel
        {
            get { return _cancelParallel; }
            set{
                _cancelParallel = value;
            }
        }

        public bool FillParallel
        {
            get { return _fillParallel; }
            set { _fillParallel = value; }
        }

        public bool CacheControl
        {
            get { return _cacheControl; }
            set { _cacheControl = value; }
        }

        public bool ToRoot
        {
            // Substring test, not equality: a ToRange of "root;prev" makes both ToRoot and ToPrev
            // true. These reads assume ToRange is non-null.
            get { return _toRange.IndexOf("root") >= 0; }
        }

        public bool ToAll
        {
            get { return _toRange.IndexOf("all") >= 0; }
        }

        public bool ToPrev
        {
            get { return _toRange.IndexOf("prev") >= 0; }
        }

        public bool ThenAdvanceToDefault
        {
            get { return _thenAdvanceTo.IndexOf("default") >= 0; }
        }

        public bool ThenAdvanceToMe
        {
            get { return _thenAdvanceTo.IndexOf("me") >= 0; }
        }

        public bool ThenAdvanceToUser
        {
            get { return _thenAdvanceTo.IndexOf("executor") >= 0; }
        }

        public string Tips
        {
            get { return _tips; }
            set { _tips = value; }
        }
    }
}
