/*
 * Base for every process node. It holds a code, its container, an activity code and a description,
 * plus one multilingual name set and six owned lists. The constructor reports each owned
 * collection through OnProcessObjectFieldChanged. Validator attributes on Code, Name and the lists
 * are found by reflection and therefore apply to every subclass. The Code and Container setters go
 * through virtual methods so that subclasses can intercept them, and internal listeners are kept
 * apart from the saved Listeners list.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Workflow.Common.Actions;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process
{
    /// <summary>
    /// 流程节点（有序节点、转换、节点容器）的基类
    /// </summary>
    public abstract class Node : ValueChangedNotifier
    {
        private string _code;
        private NodeContainer _container;
        private string _activityCode;
        private string _description;

        /// <summary>
        /// The collection fields are private and assigned only here, so they are never replaced.
        /// The references reported in the constructor therefore stay the ones the properties
        /// return.
        /// </summary>
        private MultiLangName _names = new MultiLangName();
        private ProcessList<Common.Attribute> _attributes = new ProcessList<Common.Attribute>(false);
        private ProcessList<Property> _properties = new ProcessList<Property>(false);
        private ProcessList<Listener> _listeners = new ProcessList<Listener>(false);
        private ProcessList<Entity> _entities = new ProcessList<Entity>(false);
        private ProcessList<Subscriber> _subscribers = new ProcessList<Subscriber>(false);
        private ProcessList<Trigger> _triggers = new ProcessList<Trigger>(false);

        // 内部监听器，不保存
        private List<Listener> _internalListeners = new List<Listener>();

        protected Node()
        {
            // Each call passes null as the old value and the new collection under its property
            // name. This runs in the base constructor, before any subclass constructor body.
            OnProcessObjectFieldChanged(null, _names, "Names");
            OnProcessObjectFieldChanged(null, _attributes, "Attributes");
            OnProcessObjectFieldChanged(null, _properties, "Properties");
            OnProcessObjectFieldChanged(null, _listeners, "Listeners");
            OnProcessObjectFieldChanged(null, _entities, "Entities");
            OnProcessObjectFieldChanged(null, _subscribers, "Subscribers");
            OnProcessObjectFieldChanged(null, _triggers, "Triggers");
        }

        /// <summary>
        /// 节点ID
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
        public string Code
        {
            get { return _code; }
            // Assignment always goes through the virtual DoSetCode, so a subclass override sees
            // every change of the code.
            set { DoSetCode(value); }
        }

        /// <summary>
        /// An override that does not call the base leaves _code unchanged, and Code then keeps
        /// returning the old value.
        /// </summary>
        protected virtual void DoSetCode(string value)
        {
            _code = value;
        }

        /// <summary>
        /// 所在容器
        /// </summary>
        public NodeContainer Container
        {
            get { return _container; }
            // The same pattern as Code: SetContainer can be overridden to react to a move between
            // containers.
            set { SetContainer(value); }
        }

        protected virtual void SetContainer(NodeContainer value)
        {
            _container = value;
        }

        /// <summary>
        /// 当前语言的名称
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
        public string Name
        {
            // Read-only and derived from _names; change names through AddName or Names.
            get { return _names.GetValue(""); }
        }

        /// <summary>
        /// 多语言名称
        /// </summary>
        public MultiLangName Names
        {
            get { return _names; }
        }

        public void AddName(Name name)
        {
            // Names returns this same object, so names added here show up there.
            _names.AddObject(name);
        }

        public string ActivityCode
        {
            get { return _activityCode; }
            set { _activityCode = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [ProcessListValidator(false)]
        public ProcessList<Common.Attribute> Attributes
        {
            get { return _attributes; }
        }

        public void AddAttribute(Common.Attribute attribute)
        {
            _attributes.Add(attribute);
        }

        [ProcessListValidator(false)]
        [ProcessPropertyRepeatValidator(false)]
        public ProcessList<Property> Properties
        {
            get { return _properties; }
        }

        public void AddProperty(Property property)
        {
            _properties.Add(property);
        }

        [ProcessListValidator(false)]
        public ProcessList<Listener> Listeners
        {
            get { return _listeners; }
        }

        public void AddListener(Listener listener)
        {
            _listeners.Add(listener);
        }

        [ProcessListValidator(false)]
        public ProcessList<Entity> Entities
        {
            get { return _entities; }
        }

        public void AddEntity(Entity entity)
        {
            _entities.Add(entity);
        }

        [ProcessListValidator(false)]
        public ProcessList<Subscriber> Subscribers
        {
            get { return _subscribers; }
        }

        public void AddSubscriber(Subscriber subscriber)
        {
            _subscribers.Add(subscriber);
        }

        [ProcessListValidator(false)]
        public ProcessList<Trigger> Triggers
        {
            get { return _triggers; }
        }

        public void AddTrigger(Trigger trigger)
        {
            _triggers.Add(trigger);
        }

        /// <summary>
        /// 增加内部监听器（不保存到流程定义中）
        /// </summary>
        public void AddInternalListener(string action, string when, IHandler handler)
        {
            // The listener is flagged Internal and stored only in _internalListeners. The
            // Listeners list and its validation never see it, and each call adds another listener
            // without checking for repeats.
            Listener listener = new Listener();
            listener.Action = action;
            listener.When = when;
            listener.Internal = true;
            listener.AddHandler(handler);
            _internalListeners.Add(listener);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void Init()
        {
        }

        /// <summary>
        /// 获得捕获指定信号的节点
        /// </summary>
        public virtual void GetCatchers(string signal, List<Node> result)
        {
        }
    }
}
