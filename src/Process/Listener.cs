/*
 * Process-level listener types built on the common Listener action. Listener adds a Condition that
 * defaults to the expression "true", an Internal flag, a mapping from the stored action name to
 * the run-time name, and a test for actions performed on a unit. EntityListener adds one
 * ProcessOperation, and Entity groups EntityListeners under an alias and a reference string. The
 * Operation and Listeners setters skip equal values and otherwise report the old and new values
 * through OnProcessObjectFieldChanged.
 */
using System;

using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Common.Actions;

using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

using VALRELIO.Workflow.Process.Operations;

namespace VALRELIO.Workflow.Process
{
    public class Listener : VALRELIO.Workflow.Common.Actions.Listener
    {
        // 内部调用，不对外提供
        private bool _internal;

        private Condition _condition = new Condition("true");

        public Listener() : base()
        {
            // Reports the default condition as the Condition field's first value, with null as the
            // prior value.
            OnProcessObjectFieldChanged(null, this._condition, "Condition");
        } 

        /// <summary>
        /// 监听条件
        /// 正对事件、活动有效
        /// </summary>
        [ProcessObjectValidator("", false)]
        public Condition Condition
        {
            get { return this._condition; }
        }

        public bool Internal
        {
            get { return this._internal; }
            set { this._internal = value; }
        }

        public string RealAction2
        { 
            get
            {
                // 事件触发条件
                // create：
                //      流程: 创建流程
                //      单位: 创建单位
                // notice：
                //      流程: -
                //      单位: 本单位收到流程通知
                // timeout：
                //      流程: -
                //      单位: 本单位收到流程超时通知
                // start：
                //      流程: 启动流程
                //      单位: 输入单位启动、启动单位
                // finish：
                //      流程: 完成流程
                //      单位: 完成
                // reject：
                //      10.0版本去掉了退回操作
                // revoke：
                //      流程: 撤销流程
                //      单位: -
                // back：
                //      流程: 双向单位之间退回
                //      单位: 退回操作
                // trans：
                //      流程: -
                //      单位: 执行人转交操作
                string action = this.Action;
                // Null or empty actions come back unchanged.
                if (string.IsNullOrEmpty(action))
                {
                    return action;
                }

                // Only two names are renamed: "start" becomes "startProcess" and "finish" becomes
                // "advance". Any other action, such as "back", is returned as is.
                if (action.Equals("start"))
                {
                    return "startProcess";
                }

                if (action.Equals("finish"))
                {
                    return "advance";
                }

                return action;
            }
        }

        public bool UnitAction
        {
            get
            {
                // Tests the stored Action, not RealAction2, so "finish" gives false here while
                // "advance" gives true.
                string action = this.Action;
                if (string.IsNullOrEmpty(action))
                {
                    return false;
                }

                // True for exactly four actions: advance, back, trans and timeout. An empty or any
                // other action gives false.
                if (action.Equals("advance"))
                {
                    return true;
                }

                if (action.Equals("back"))
                {
                    return true;
                }

                if (action.Equals("trans"))
                {
                    return true;
                }

                if (action.Equals("timeout"))
                {
                    return true;
                }
                return false;
            }
        }

        
    }

    public class EntityListener : Listener
    {
        private ProcessOperation _operation;

        public EntityListener()
            : base()
        {
        }

        [ProcessObjectValidator("", false)]
        public ProcessOperation Operation
        {
            get
            {
                return this._operation;
            }
            set
            {
                // Values that are equal under object.Equals return early, so no change is
                // reported.
                if (object.Equals(value, this._operation))
                {
                    return;
                }
                // The old value is kept so that the notification gets both the replaced and the
                // new operation.
                ProcessOperation y = this._operation;
                this._operation = value;
                this.OnProcessObjectFieldChanged(y, value, "Operation");
            }
        }
    }

    public class Entity : ValueChangedNotifier
    {
        private string _ref;
        private string _alias;

        /// <summary>
        /// Created with the entity and reported as the Listeners field by the constructor.
        /// </summary>
        private ProcessList<EntityListener> _listeners = new ProcessList<EntityListener>(false);

        public Entity()
            : base()
        {
            OnProcessObjectFieldChanged(null, this._listeners, "Listeners");
        }

        public string Alias
        {
            get { return this._alias; }
            set { this._alias = value; }
        }

        public string Ref
        {
            get { return this._ref; }
            set { this._ref = value; }
        }

        public void AddListener(EntityListener listener)
        {
            // Adds to whichever list the Listeners property currently holds. After a replacement,
            // new listeners go into the replacement list.
            this._listeners.Add(listener);
        }

        [ProcessListValidator(false)]
        public ProcessList<EntityListener> Listeners
        {
            get
            {
                return this._listeners;
            }
            set
            {
                // Same pattern as Operation: an equal list is skipped; otherwise the new list is
                // stored and the old and new lists are reported.
                if (object.Equals(value, this._listeners))
                {
                    return;
                }
                ProcessList<EntityListener> y = this._listeners;
                this._listeners = value;
                this.OnProcessObjectFieldChanged(y, value, "Listeners");
            }
        }
    }
}
