/*
 * Template for two-way mapping between XML nodes and process objects. XMLToObject binds a node,
 * makes sure an object exists, reads the attributes, parses every child element with a parser that
 * Factory gives for that element name, and then runs the after hook. ObjectToXML does the same for
 * writing. Subclasses supply object creation, attribute reading and serialization, and use the
 * child hooks to preset a child parser's Object or to collect its result. Factory must be set
 * before any child is parsed or serialized.
 */
using System;
using System.Collections.Generic;

namespace VALRELIO.Workflow.Process.Parsers
{
    public abstract class ParserImpl : IParser
    {
        private IParserFactory _factory;

        /// <summary>
        /// _object is the model object being read or written; _content is the XML node last bound
        /// by XMLToObject or ObjectToXML.
        /// </summary>
        protected Object _object;
        protected IXMLNode _content;
        protected Process _process;
     
        protected abstract Object DoCreateObject();
        protected abstract void DoParseAttribute();
        protected virtual void DoBeforeParse()
        {
            // Creates the object only when none was assigned, so a caller can set Object first to
            // parse into an existing instance.
            if (_object==null)
                _object = DoCreateObject();
        }

        protected virtual void DoAfterParse()
        {
        }
        protected virtual void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
        }
        protected virtual void DoParseChildNode(IXMLNode node, IParser parser)
        {
            // The before hook runs before the child parser reads the node, so it can preset that
            // parser's Object; the after hook then picks up the parsed result from parser.Object.
            DoBeforeParseChildNode(node, parser);
            parser.XMLToObject(node);
            DoAfterParseChildNode(node, parser);
            
        }

        protected virtual void DoParseChildren(params String[] names)
        {
            List<IXMLNode> _children = _content.GetChildren();
            IList<String> _list = names;
            for (int i = 0; i < _children.Count; i++)
            {
                IXMLNode _node = _children[i];
                // With no names, every child element is parsed; otherwise only children whose
                // element name is in the list. Each child gets a new parser from Factory, keyed by
                // its element name.
                if (_list.Count==0)
                {
                    IParser _nodeParser = Factory.CreateParser(_node.GetName());
                    DoParseChildNode(_node, _nodeParser);
                }
                else if (_list.Contains(_node.GetName()))
                {
                    IParser _nodeParser = Factory.CreateParser(_node.GetName());
                    DoParseChildNode(_node, _nodeParser);
                }
            }
        }

        protected virtual void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
        }
         
        public Process Process
        {
            get
            {
                return _process;
            }
            set
            {
                _process = value;
            }
        }

        protected virtual void DoSetObject(Object value)
        {
            _object = value;
        }
        public Object Object
        {
            get
            {
                return _object;
            }
            set
            {
                DoSetObject(value);
            }
        }

        public IParserFactory Factory
        {
            get
            {
                return _factory;
            }
            set
            {
                _factory = value;
            }
        }

        public virtual void XMLToObject(IXMLNode rootNode)
        {
            _content = rootNode;
            // Order matters: the object must exist before attributes are read into it, and
            // attributes are read before the children are added.
            DoBeforeParse();
            DoParseAttribute();
            // Called with no names, so every child element goes to a parser.
            DoParseChildren();
            DoAfterParse();
        }
        public virtual void Init()
        {
        }

        public virtual void Clear()
        {
            
        }

        protected virtual void DoBeforeSerialize()
        {
            if (_object == null)
                _object = DoCreateObject();
        }

        protected virtual void DoSerialize()
        {
        }

        protected void DoSerializeObject(Object obj, String name = "")
        {
            String _name= name;
            // An empty name lets the factory pick the element name from the object. A new child
            // node is created, filled by a parser for the object, and then appended to the current
            // node.
            if (_name == "")
                _name = Factory.GetElementName(obj);
            IXMLNode _node=_content.CreateNode(_name);
            IParser _parser = Factory.CreateParser(obj);
            _parser.Object = obj;
            _parser.ObjectToXML(_node);
            _content.AddChild(_node);
        }

        protected void DoSerializeObject2(Object obj, String name = "")
        {
            String _name = name;
            if (_name == "")
                _name = Factory.GetElementName(obj);
            IParser _parser = Factory.CreateParser(obj);
            _parser.Object = obj;
            // Writes the object into the current node itself instead of a new child element.
            _parser.ObjectToXML(_content);
        }

        protected void DoSerializeDinctionary<T>(Dictionary<String,T> objs,String name="",Boolean sameName=true)
        {
            String _name=name;
            foreach (KeyValuePair<String,T> _pair in objs)
            {
                T obj = _pair.Value;
                // The element name is resolved once, from the first item, and reused for every
                // later item. With sameName false and no name, _name stays empty and each item's
                // name is resolved inside DoSerializeObject.
                if (_name == "")
                {
                    if (sameName)
                        _name = Factory.GetElementName(obj);
                }
                DoSerializeObject(obj, _name);
            }
        }

        protected void DoSerializeList<T>(List<T> objs, String name = "", Boolean sameName = true)
        {
            String _name = name;
            for(int i=0;i<objs.Count;i++)
            {
                T obj = objs[i];
                if (_name == "")
                {
                    // Example: a list holding a Listener and then a Trigger, with sameName true
                    // and no name, writes both under the element name the factory gives the
                    // Listener.
                    if (sameName)
                        _name = Factory.GetElementName(obj);
                }
                DoSerializeObject(obj, _name);
            }
        }

        protected void DoSerializeList2<T>(List<T> objs)
        {
            for (int i = 0; i < objs.Count; i++)
            {
                T obj = objs[i];
                // Resolves the element name for each item separately, unlike DoSerializeList with
                // sameName set.
                String _name = Factory.GetElementName(obj);
                DoSerializeObject(obj, _name);
            }
        }

        protected virtual void DoAfterSerialize()
        {
        }


        public virtual void ObjectToXML(IXMLNode rootNode)
        {
            _content = rootNode;
            // The object is created if missing before writing, so serializing with no assigned
            // Object writes a freshly created one.
            DoBeforeSerialize();
            DoSerialize();
            DoAfterSerialize();
        }
    }
}
