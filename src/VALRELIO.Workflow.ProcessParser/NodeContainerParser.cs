/*
 * Parses a container of process nodes. Each child whose object is a Node gets its Container set to
 * this container and is then added with AddNode. The IncludeNodes switch, on by default, decides
 * whether serialization writes the container's own units and transitions. It also decides whether
 * Clear drops the node list; with it off, only the base node content is handled.
 */
using System;
using VALRELIO.Workflow.Process.Parsers;
using VALRELIO.Workflow.Process.Parsers.Events;
using VALRELIO.Workflow.Process.Parsers.Gatewaies;

namespace VALRELIO.Workflow.Process.Parsers
{
    public class NodeContainerParser : NodeParser, INodeContainerParser
    {
        #region Public Methods

        protected override object DoCreateObject()
        {
            return new NodeContainer();
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            base.DoBeforeParseChildNode(node, parser);
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            object o = parser.Object;
            // Objects that are not nodes fall through to NodeParser.
            if (o is Node)
            {
                Node n = (Node)o;
                n.Container = NodeContainer;
                NodeContainer.AddNode(n);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            if (_includeNodes)
            {
                //keep unit and transitions inorder
                DoSerializeList<Unit>(NodeContainer.GetSelfUnits(), "", false);
                DoSerializeList<Transition>(NodeContainer.GetSelfTransitions(), "", false);
            }
        }

        public override void Clear()
        {
            base.Clear();
            if (_includeNodes)
            {
                NodeContainer.Nodes.Clear();
            }
        }
        #endregion

        #region Properties

        public NodeContainer NodeContainer
        {
            get { return (NodeContainer)Object; }
        }

        public bool IncludeNodes
        {
           set{_includeNodes = value;}
           get{return _includeNodes;}
        }
     
        /// <summary>
        /// Starts as true, so nodes are written and cleared unless a caller sets IncludeNodes to
        /// false.
        /// </summary>
        private bool _includeNodes = true;
        #endregion
    }
}
