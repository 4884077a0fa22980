/*
 * Base for containers of process nodes. It adds start and notice rule handling, a UI, a start
 * event and an end-event count. The two rule handlers are created lazily through virtual factory
 * methods, so a subclass can substitute its own handler type, and the rule lists exposed here are
 * the handlers' own Rules. Init wires internal listeners for init, start, complete, refresh and
 * play, adds a default start rule when none exist, and registers a listener for each trigger that
 * has rules.
 */
using System;
using System.Collections.Generic;

using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process
{
    public class ProcessNodeContainer : NodeContainer, IUISupport
    {
        private UI _ui = new UI();
        private StartEvent _startEvent = null;

        private StartRuleHandler _startRuleHandler = null;
        private NoticeRuleHandler _noticeRuleHandler = null;

        public void AddStartRule(StartRule value)
        {
            StartRules.Add(value);
        }

        /// <summary>
        /// Reading StartRules forces the handler to be created, so AddStartRule and Init always
        /// work on a non-null handler.
        /// </summary>
        public ProcessList<Rule> StartRules
        {
            get
            {
                return StartRuleHandler.Rules;
            }
        }

        /// <summary>
        /// Override point. ProcessRange returns a CallActivityRuleHandler here, and the cast in its
        /// CallActivityRuleHandler property depends on that.
        /// </summary>
        protected virtual StartRuleHandler DoCreateStartRuleHandler()
        {
            return new StartRuleHandler();
        }

        [ProcessObjectValidator("", false)]
        public StartRuleHandler StartRuleHandler
        {
            get
            {
                // Created on first access and reported as a field change from null. Later reads
                // return the same instance, which is the one Init registers as a listener.
                if (_startRuleHandler == null)
                {
                    _startRuleHandler = DoCreateStartRuleHandler();

                    OnProcessObjectFieldChanged(null, _startRuleHandler, "StartRuleHandler");
                }

                return _startRuleHandler;
            }            
        }       


        public void AddNoticeRule(NoticeRule value)
        {
            NoticeRules.Add(value);
        }

        public ProcessList<Rule> NoticeRules
        {
            get
            {
                return NoticeRuleHandler.Rules;
            }
        }

        /// <summary>
        /// Override point for the notice handler, used in the same lazy way as
        /// DoCreateStartRuleHandler.
        /// </summary>
        protected virtual NoticeRuleHandler DoCreateNoticeRuleHandler()
        {
            return new NoticeRuleHandler();
        }

        [ProcessObjectValidator("", false)]
        public NoticeRuleHandler NoticeRuleHandler
        {
            get
            {
                if (_noticeRuleHandler == null)
                {
                    _noticeRuleHandler = DoCreateNoticeRuleHandler();

                    OnProcessObjectFieldChanged(null, _noticeRuleHandler, "NoticeRuleHandler");
                }

                return _noticeRuleHandler;
            }
        }
        public UI UI
        {
            get
            {
                return _ui;
            }
        }

        [ProcessStartUnitNotNullValidator(false)]
        public StartEvent StartEvent
        {
            get
            {
                return _startEvent;
            }
            set
            {
                _startEvent = value;
            }
        }

        /// <summary>
        /// Counted afresh on each read by walking all nodes and counting those that are EndEvent. A
        /// container with no EndEvent gives 0.
        /// </summary>
        [ProcessEndUnitNotNullValidator(false)]
        public int EndEventCount
        {
            get
            {
                int count = 0;

                IEnumerator<Node> ite = Nodes.Values.GetEnumerator();

                while (ite.MoveNext())
                {
                    if (ite.Current is global::VALRELIO.Workflow.Process.Events.EndEvent)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        public override void Init()
        {
            base.Init();

            // Two listeners are registered for "init"/"after": ProcessInitHandler here and
            // StartRuleHandler below, added in that order.
            AddInternalListener("complete", "after", new ProcessCompleteHandler());
            AddInternalListener("init", "after", new ProcessInitHandler());

            // The default rule is added before StartRuleHandler is registered. After Init, the
            // handler therefore holds at least one rule, named defaultStartRule when none was
            // defined.
            if (StartRules.Count == 0)
            {
                StartRule rule = new StartRule();

                rule.Name = "defaultStartRule";

                StartRules.Add(rule);
            }
            AddInternalListener("init", "after", StartRuleHandler);
            AddInternalListener("start", "after", new StartRuleHandler2());


            AddInternalListener("complete", "after", NoticeRuleHandler);

            AddInternalListener("refresh", "after", new RefreshHandler());                       
            AddInternalListener("play", "after", new PlayHandler());

            // Triggers with an empty rule list get no listener. For example, a trigger whose
            // Action is "submit" registers its TriggerRuleHandler on "submitTrigger", "after".
            for (int i = 0; i < Triggers.Count; i++)
            {
                Trigger trigger = Triggers[i];

                if (trigger.TriggerRules.Count > 0)
                {
                    AddInternalListener(trigger.Action + "Trigger", "after", trigger.TriggerRuleHandler);
                }
            }
        }

        /// <summary>
        /// Redeclared with new and forwarded to base, so Code reads and writes the same value
        /// through either type.
        /// </summary>
        public new string Code
        {
            get
            {
                return base.Code;
            }
            set
            {
                base.Code = value;
            }
        }

        public new string Name
        {
            get
            {
                return base.Name;
            }
        }

        #region ----IUISupport----

        /// <summary>
        /// Returns the same UI instance that the UI property exposes.
        /// </summary>
        public UI GetUI()
        {
            return _ui;
        }

        #endregion
    }
}
