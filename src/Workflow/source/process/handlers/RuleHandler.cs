/*
 * Defines the handler types a process node can carry. RuleHandler owns a single rule list and
 * reports it through OnProcessObjectFieldChanged when it is constructed. Its subclasses redeclare
 * Rules with new only to attach their own validator attributes, and the getter still returns that
 * same list. Handlers that hold an operation, script or service report each replacement with its
 * old and new value. Several handlers are empty types that add nothing to Handler.
 */
using System;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Operations;
using System.ComponentModel.DataAnnotations;

namespace VALRELIO.Workflow.Process.Handlers
{
    public class RuleHandler : Handler
    {
        /// <summary>
        /// Created together with the handler and never replaced, because no setter exists; callers
        /// edit this list in place.
        /// </summary>
        private ProcessList<Rule> _rules = new ProcessList<Rule>();

        public RuleHandler()
        {
            // Reports the list as the starting value of the Rules field, with no previous value,
            // in the same way the setters in this file report replacements.
            OnProcessObjectFieldChanged(null, _rules, "Rules");
        }

        [ProcessListValidator]
        public ProcessList<Rule> Rules
        {
            get
            {
                return _rules;
            }
        }
    }
    /// <summary>
    /// Hides Rules with new instead of overriding it, so only the attributes differ; base.Rules
    /// hands back the one list that RuleHandler owns.
    /// </summary>
    public class AdvanceRuleHandler : RuleHandler
    {
        [ProcessListValidator]
        public new ProcessList<Rule> Rules
        {
            get
            {
                return base.Rules;
            }
        }
    }

    public class AdvanceRuleHandler2 : Handler
    {

    }
    public class ApprovalRuleHandler : RuleHandler
    {
        /// <summary>
        /// Adds ProcessNotNullOrEmptyValidator on top of the list validator, unlike the plain rule
        /// handlers.
        /// </summary>
        [ProcessListValidator]
        [ProcessNotNullOrEmptyValidator]
        public new ProcessList<Rule> Rules
        {
            get
            {
                return base.Rules;
            }
        }
    }
    public class BackRuleHandler : RuleHandler
	  {
        [ProcessListValidator]
        public new ProcessList<Rule> Rules
        {
            get
            {
                return base.Rules;
            }
        }
	  }
    public class StartRuleHandler :RuleHandler{
        [ProcessListValidator]
        public new ProcessList<Rule> Rules
        {
            get
            {
                return base.Rules;
            }
        }
    }

    /// <summary>
    /// Derives from StartRuleHandler, so base.Rules passes through that class's redeclared property
    /// to the same underlying list.
    /// </summary>
    public class CallActivityRuleHandler : StartRuleHandler
    {
        [ProcessListValidator]
        public new ProcessList<Rule> Rules
        {
            get
            {
                return base.Rules;
            }
        }
    }
    public class CatchSignalHandler:Handler
    {
        private String _signal;
        /// <summary>
        /// A plain string property: unlike the object-valued handlers in this file, setting it
        /// reports no field change.
        /// </summary>
        public String Signal
        {
            get { return _signal; }
            set { _signal = value; }
        }
    }
    public class CCRuleHandler:RuleHandler{

        [ProcessListValidator]
        public new ProcessList<Rule> Rules
        {
            get
            {
                return base.Rules;
            }
        }
    }
    /// <summary>
    /// The empty handlers from here on add nothing to Handler; they differ from it only by their
    /// type.
    /// </summary>
    public class ChangeHandler:Handler{

    }
    public class EndEventInitHandler : Handler 
	  {
		  
	  }
    public class ForkRuleHandler:RuleHandler{
        
    }
    public class FreeTaskInitHandler : Handler
    {
    }

    public class JoinRuleHandler : RuleHandler
    {
    }

    public class MailHandler : Handler
    {
    }

    public class MessageHandler : Handler
    {
    }

    public class MultiInstanceHandler : Handler
    {

    }
    public class NoticeRuleHandler : RuleHandler
    {
        [ProcessListValidator]
        public new ProcessList<Rule> Rules
        {
            get
            {
                return base.Rules;
            }
        }
    }
    public class OperationHandler : Handler
    {
        private VALRELIO.Workflow.Process.Operations.ProcessOperation _operation;

        [ProcessObjectValidator("")]
        public ProcessOperation Operation
        {
            get { return _operation; }
            // object.Equals defers to the value's own Equals override, so a value equal to the
            // current one is ignored and nothing is reported. Otherwise the new value is stored
            // first and then reported with the old one. A null value is stored and reported as
            // well.
            set
            {
                if (object.Equals(value, _operation))
                    return;
                ProcessOperation _old = _operation;
                _operation = value;
                OnProcessObjectFieldChanged(_old, value, "Operation");
            }
        }
    }

    public class PlayHandler : Handler 
	  {
		  
	  }
    public class ProcessCompleteHandler : Handler
    {
    }
    public class ProcessInitHandler : Handler
    {
    }

    public class ProphetHandler : Handler 
	  {
		  
	  }
	  
    public class RefreshHandler : Handler 
	  {
		  
	  }
    public class ScriptHandler : Handler
    {
        /// <summary>
        /// Each handler starts with a fresh Script, so Script stays non-null until a caller assigns
        /// null.
        /// </summary>
        private VALRELIO.Workflow.Process.Common.Script _script = new Common.Script();


        public ScriptHandler()
        {
            // Reports the default script as the first value of the Script field, with no previous
            // value.
            OnProcessObjectFieldChanged(null, _script, "Script");
        }

        [ProcessObjectValidator("")]
        public VALRELIO.Workflow.Process.Common.Script Script
        {
            get { return _script; }
            set
            {
                if (object.Equals(value, _script))
                    return;
                VALRELIO.Workflow.Process.Common.Script _old = _script;
                _script = value;
                OnProcessObjectFieldChanged(_old, value, "Script");
            }
        }
    }

    public class ServiceHandler : Handler 
	  {
		  private Common.Service _service = new Common.Service();


        public ServiceHandler()
        {
            // Same pattern as ScriptHandler: the default service is reported at construction, and
            // later replacements go through the equality-checked setter.
            OnProcessObjectFieldChanged(null, _service, "Service");
        }
        [ProcessObjectValidator("")]
        public Common.Service Service
        {
            get { return _service; }
            set
            {
                if (object.Equals(value, _service))
                    return;
                Common.Service _old = _service;
                _service = value;
                OnProcessObjectFieldChanged(_old, value, "Service");
            }
        }
	  }

    public class SkipHandler : Handler
    {
    }
	  public class StartRuleHandler2 : Handler
    {
    }
    public class ThrowSignalHandler:Handler{
        /// <summary>
        /// Created with the handler and exposed read-only, so the signal reported at construction
        /// stays the handler's signal for its whole lifetime.
        /// </summary>
        private VALRELIO.Workflow.Process.Common.Signal _signal=new Common.Signal();

        public ThrowSignalHandler()
        {
            OnProcessObjectFieldChanged(null, _signal, "Signal");
        }

        [ProcessObjectValidator("")]
        public VALRELIO.Workflow.Process.Common.Signal Signal
        {
            get { return _signal; }
        }
    }

    public class TipsRuleHandler : RuleHandler
    {
        private bool _inUnit;

        [ProcessListValidator]
        [ProcessNotNullOrEmptyValidator]
        public new ProcessList<Rule> Rules
        {
            get
            {
                return base.Rules;
            }
        }

        /// <summary>
        /// Plain flag with no change reporting and no validator attached.
        /// </summary>
        public bool InUnit
        {
            get { return _inUnit; }
            set { _inUnit = value; }
        }
    }
    /// <summary>
    /// Inherits TipsRuleHandler unchanged, including the non-empty rule validation and the InUnit
    /// flag.
    /// </summary>
    public class TipsHandler:TipsRuleHandler{

    }
    public class TransRuleHandler : RuleHandler
    {
        [ProcessListValidator]
        public new ProcessList<Rule> Rules
        {
            get
            {
                return base.Rules;
            }
        }
    }

    public class TriggerActionHandler:Handler{

        /// <summary>
        /// Created with the handler and exposed read-only; callers change the action's contents,
        /// not the reference.
        /// </summary>
        private VALRELIO.Workflow.Process.Common.TriggerAction _action=new Common.TriggerAction();

        public VALRELIO.Workflow.Process.Common.TriggerAction Action
        {
            get { return _action; }
        }
    }
    public class UnitComplete2Handler : Handler
    {
    }
    public class UnitCompleteHandler : Handler
    {
    }
	  public class UnitInitHandler : Handler
	  {
	  }

    public class UnitStartHandler : Handler
    {
    }

    public class UnitStartHandler2 : Handler
    {
    }
    public class UserRuleHandler :RuleHandler{
        [ProcessListValidator]
        [ProcessNotNullOrEmptyValidator]
        public new ProcessList<Rule> Rules
        {
            get
            {
                return base.Rules;
            }
        }
    }
    public class VoteRuleHandler:RuleHandler{
        /// <summary>
        /// Carries the same two validators as UserRuleHandler, listed in the opposite order.
        /// </summary>
        [ProcessNotNullOrEmptyValidator]
        [ProcessListValidator]
        public new ProcessList<Rule> Rules
        {
            get
            {
                return base.Rules;
            }
        }
    }
}
