/*
 * Holds the child nodes of a process container, keyed by node code, and looks them up, lists them
 * and initializes them. A lookup checks the direct children first and, when asked to, then asks
 * each child container in turn. The Get variants turn a miss into a VALRELIOProcessException. The
 * listing methods walk the direct children through DelegateNode and go into nested containers only
 * when include is set. Init and GetCatchers run the inherited step before they visit the children.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Events;
namespace VALRELIO.Workflow.Process
{
    public class NodeContainer : Node, INodeContainer
    {
        /// <summary>
        /// Each entry is keyed by the node's Code at the moment it was added. Changing Code later
        /// does not move the entry, so RemoveNode, which uses the current Code, would no longer
        /// find it.
        /// </summary>
        private ProcessDictionary<String, Node> _nodes = new ProcessDictionary<String, Node>();

        public NodeContainer()
        {
            OnProcessObjectFieldChanged(null, _nodes, "Nodes");
        }
        public void AddNode(Node node)
        {
            // Container is assigned only when the node belongs somewhere else; in both paths the
            // node is stored under its current Code.
            if (node.Container == this)
            {
                 _nodes.Add(node.Code, node);
                 return;
            }
            node.Container = this;
            _nodes.Add(node.Code, node);
        }

        public void RemoveNode(Node node)
        {
            // Removes whatever entry has this Code, whether or not that entry is this same node
            // instance.
            _nodes.Remove(node.Code);
        }
        
        [ProcessListStartRepeatValidator(false)]
        [ObjectDictionaryValidator]
        public ProcessDictionary<String, Node> Nodes
        {
            get
            {
                return _nodes;
            }
        }

        /// <summary>
        /// Looks only at the direct children. A hit of the wrong type becomes a miss, and node is
        /// set to null.
        /// </summary>
        private Boolean DoTryGetNodeByID<T>(String id, out Node node) where T : Node
        {
            if (Nodes.TryGetValue(id, out node))
            {
                if (node is T)
                    return true;
                node = null;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Asks each child container in dictionary order and returns the first non-null match;
        /// children that are not containers are skipped.
        /// </summary>
        private Boolean DoTryGetNodeByIDInChildren<T>(String id, out Node node) where T:Node
        {
            foreach (KeyValuePair<String, Node> _pair in Nodes)
            {
                if (_pair.Value is INodeContainer)
                {
                    INodeContainer _container = (INodeContainer)_pair.Value;
                    Node _node = _container.TryGetNodeByID<T>(id);
                    if (_node != null)
                    {
                        node = _node;
                        return true;
                    }
                
                }
            }
            node = null;
            return false;
        }

        /// <summary>
        /// 获取指定ID的节点
        /// </summary>
        public T TryGetNodeByID<T>(String id, Boolean includeNodes=true) where T : Node
        {
            Node node=null;
            // Example: id A is a Transition among the direct children and T is Unit. The direct
            // lookup misses, so with includeNodes true the child containers are searched and may
            // return a Unit A nested deeper; with includeNodes false the result is null.
            if (DoTryGetNodeByID<T>(id, out node))
                return (T)node;
            if (includeNodes)
            {
                if (DoTryGetNodeByIDInChildren<T>(id, out node))
                    return (T)node;
                return null;
            }
            return null;
        }

        public T GetNodeByID<T>(String id, Boolean includeNodes = true) where T : Node
        {
            T node = TryGetNodeByID<T>(id, includeNodes);
            // Raises the same not-found error code for every node type, with the id as its
            // parameter.
            if (node == null)
                throw new VALRELIOProcessException("000001$NOT_FOUND_UNIT", id);
            return node;
        }

        public Unit TryGetUnitByID(String id, Boolean includeNodes = true)
        {
            return TryGetNodeByID<Unit>(id, includeNodes);
        }

        public Unit GetUnitByID(String id, Boolean includeNodes = true)
        {
            return GetNodeByID<Unit>(id, includeNodes);
        }

        public Transition TryGetTransitionByID(String id, Boolean includeNodes = true)
        {
            return TryGetNodeByID<Transition>(id, includeNodes);
        }

        public Transition GetTransitionByID(String id, Boolean includeNodes = true)
        {
            return GetNodeByID<Transition>(id, includeNodes);
        }

        /// <summary>
        /// The parameter is named inTree here but plays the same role as includeNodes.
        /// </summary>
        public SequenceFlow TryGetSequenceFlowByID(String id, Boolean inTree=true)
        {
            return TryGetNodeByID<SequenceFlow>(id, inTree);
        }

        public SequenceFlow GetSequenceFlowByID(String id, Boolean inTree = true)
        {
            return GetNodeByID<SequenceFlow>(id, inTree);
        }

        public void DelegateNode(NodeDelegate dgt)
        {
            // Visits only the direct children, in dictionary order; callers that need deeper
            // levels recurse themselves.
            foreach (var _pair in _nodes)
            {
                dgt(_pair.Value);
            }
        }


        public List<Unit> GetSelfUnits()
        {
            List<Unit> units = new List<Unit>();
            GetUnits(units, false);
            return units;
        }

        public void GetUnits(List<Unit> units, Boolean include=false)
        {
            // Appends to the caller's list without clearing it. With include set, a nested
            // container's units are appended right where the container is met, depth first.
            NodeDelegate _dgt = delegate(Node node)
            {
                if (node is Unit)
                    units.Add((Unit)node);
                if (include && node is NodeContainer)
                    ((NodeContainer)node).GetUnits(units,include);
            };
            DelegateNode(_dgt);
        }

        public List<Transition> GetSelfTransitions()
        {
            List<Transition> transitions = new List<Transition>();
            GetTransitions(transitions, false);
            return transitions;
        }

        public void GetTransitions(List<Transition> transitions,Boolean include=false)
        {
            NodeDelegate _dgt = delegate(Node node)
            {
                if (node is Transition)
                    transitions.Add((Transition)node);
                if (include && node is NodeContainer)
                    ((NodeContainer)node).GetTransitions(transitions,include);
            };
            DelegateNode(_dgt);
        }

        public override void Init()
        {
            NodeDelegate _dgt = delegate(Node node)
            {
                node.Init();
            };
            // The container initializes itself before its children, so a child's Init runs after
            // the parent's own Init.
            base.Init();
            DelegateNode(_dgt);
        }

        public override void GetCatchers(String name, List<Node> nodes)
        {
            NodeDelegate _dgt = delegate(Node node)
            {
                if (node is CatchEvent)
                {
                    CatchEvent _catchEvent = (CatchEvent)node;
                    // Only catch events with no incoming transitions qualify. name must not be
                    // null, because Equals is called on it. This delegate does not go into nested
                    // containers.
                    if (name.Equals(_catchEvent.Signal) && _catchEvent.InputTransitions.Count == 0)
                        nodes.Add(_catchEvent);
                }
            };
            base.GetCatchers(name,nodes);
            DelegateNode(_dgt);
        }
        public override string GetValidatorNodeFullName()
        {
            String _ret = "";
            // Returns the owner's name, or an empty string when there is no owner or the container
            // is its own owner; the self check stops endless recursion.
            if (Owner != null && !object.Equals(this,Owner))
            {
                _ret=Owner.GetValidatorNodeFullName();
            }
            return _ret;
        }
    }
}
