/*
 * Describes a whole process definition on top of ProcessNodeContainer. It holds a version, status,
 * creator and modifier with their times, module code and name, and two executor lists for orgs and
 * urgers. The constructor makes the process its own Container. AllSignal gathers the built-in
 * signals together with those raised by its throw events and subprocesses, and DoGetFullCode joins
 * Code and Version into one identifier.
 */
using System;
using System.Collections.Generic;

using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Activities;

namespace VALRELIO.Workflow.Process
{
    public class Process : ProcessNodeContainer
    {
        /// <summary>
        /// Starts at 0, so a new process's full code ends in ".0" until a version is assigned.
        /// </summary>
        private int _version = 0;
        private string _status;

        private Executor _creator = new Executor();
        private string _createTime;
        private Executor _modifier = new Executor();
        private string _modifyTime;

        private string _moduleFCode;
        private string _moduleFName;

        private ProcessList<Executor> _orgs = new ProcessList<Executor>(false);
        private ProcessList<Executor> _urgers = new ProcessList<Executor>(false);

        public Process()
        {
            // Both lists are reported through OnProcessObjectFieldChanged with a null old value,
            // the same pattern AdvanceRule and Rule use for fields created in their initialisers.
            // AddOrg and AddUrger later add to these same instances.
            OnProcessObjectFieldChanged(null, _orgs, "Orgs");
            OnProcessObjectFieldChanged(null, _urgers, "Urgers");

            IgnoreObjectPathName = true;

            // A Process is its own Container; ProcessRange's constructor does not set Container.
            Container = this;
        }

        public int Version
        {
            get
            {
                return _version;
            }
            set
            {
                if (_version == value)
                {
                    return;
                }

                _version = value;
            }
        }

        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        public Executor Creator
        {
            get
            {
                return _creator;
            }
            set
            {
                _creator = value;
            }
        }

        public string CreateTime
        {
            get
            {
                return _createTime;
            }
            set
            {
                _createTime = value;
            }
        }

        public Executor Modifier
        {
            get
            {
                return _modifier;
            }
            set
            {
                _modifier = value;
            }
        }

        public string ModifyTime
        {
            get
            {
                return _modifyTime;
            }
            set
            {
                _modifyTime = value;
            }
        }

        /// <summary>
        /// Rebuilt on every read from the current Orgs list through Executor.GetListExpression, so
        /// it reflects later AddOrg calls.
        /// </summary>
        public string OrgExpression
        {
            get
            {
                return Executor.GetListExpression(_orgs);
            }
        }

        public void AddOrg(Executor value)
        {
            _orgs.Add(value);
        }

        [ProcessListValidator(false)]
        public ProcessList<Executor> Orgs
        {
            get
            {
                return _orgs;
            }
        }

        public string UregerExpression
        {
            // Rebuilt on every read from the current Urgers list, in the same way as
            // OrgExpression.
            get
            {
                return Executor.GetListExpression(_urgers);
            }
        }

        public void AddUrger(Executor value)
        {
            _urgers.Add(value);
        }

        [ProcessListValidator(false)]
        public ProcessList<Executor> Urgers
        {
            get
            {
                return _urgers;
            }
        }

        /// <summary>
        /// Returns a new list on every read. It holds seven built-in signals (pause, finish, abort,
        /// advance, back, trans, timeout), then the signal of each ThrowEvent node, then whatever
        /// each SubProcess's own AllSignal returns. Duplicates are not removed here: a throw event
        /// whose signal is named the same as a built-in adds a second entry.
        /// </summary>
        [ProcessSingnalRepeatValidator(7, false)]
        public List<Signal> AllSignal
        {
            get
            {
                List<Signal> result = new List<Signal>();

                result.Add(new Signal() { Name="暂停", Value="pause" });
                result.Add(new Signal() { Name = "完成", Value = "finish" });
                result.Add(new Signal() { Name = "中止", Value = "abort" });
                result.Add(new Signal() { Name = "流转", Value = "advance" });
                result.Add(new Signal() { Name = "回退", Value = "back" });
                result.Add(new Signal() { Name = "转发", Value = "trans" });

                result.Add(new Signal() { Name = "超时", Value = "timeout" });

                //NodeContainer
                foreach (Node node in Nodes.Values)
                {
                    if (node is ThrowEvent)
                    {
                        ThrowEvent d = (node as ThrowEvent);

                        // Disabled signals, and signals with a null or empty name, are left out.
                        if (d.Signal.Enabled &&
                            !string.IsNullOrEmpty(d.Signal.Name))
                        {
                            result.Add(d.Signal);
                        }
                    }
                    else if (node is SubProcess)
                    {
                        SubProcess subprocess = (node as SubProcess);
                        
                        List<Signal> signals = subprocess.AllSignal;

                        if (signals.Count > 0)
                        {
                            result.AddRange(signals);
                        }
                    }                    
                }

                return result;                
            }
        }

        /// <summary>
        /// Redeclares Code with new to attach the not-null-or-empty validator. It reads and writes
        /// base.Code, so both members share one value.
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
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

        /// <summary>
        /// For example, Code "leave" and Version 3 give "leave.3". With a null Code the result is
        /// ".3".
        /// </summary>
        protected virtual String DoGetFullCode()
        {
            return this.Code + "." + this.Version.ToString();
        }

        /// <summary>
        /// Redeclared to attach the validator. It has no setter in this class and returns
        /// base.Name.
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
        public new string Name
        {
            get
            {
                return base.Name;
            }
        }

        public string ModuleFCode
        {
            get
            {
                return _moduleFCode;
            }
            set
            {
                _moduleFCode = value;
            }
        }

        public string ModuleFName
        {
            get
            {
                return _moduleFName;
            }
            set
            {
                _moduleFName = value;
            }
        }
    }
}
