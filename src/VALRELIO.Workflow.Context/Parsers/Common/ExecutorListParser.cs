/*
 * Parses a list of executors with their parameters and writes it back. ExecutorListParser holds
 * the List<Executor> and also acts as the factory for its children: it gives every child parser
 * itself as Factory, so ExecutorParser asks it for parameter parsers in turn. ParameterParser adds
 * a valueName attribute to the named-value attributes, and ExecutorParameterParser only changes
 * the object type it creates. ExecutorParser adds parameter children to the expression attributes
 * it inherits.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class ExecutorListParser : ParserImpl, IParserFactory
    {
        #region 重写方法

        protected override object DoCreateObject()
        {
           return new List<Executor>();
        }


        /// <summary>
        /// The list element carries no attributes of its own.
        /// </summary>
        protected override void DoParseAttribute()
        {
          
        }

     

        protected override void DoAfterParseChildNode(IXMLNode node,IParser parser)
        {
            // Every child result is cast to Executor, so a child of any other type throws
            // InvalidCastException.
            Executors.Add((Executor) parser.Object);
        }

        #endregion

        #region IParserFactory 成员

        public IParser CreateParser(string name)
        {
            IParser parser;
            // Both parameter and executorParameter map to the same parser. Any other tag raises
            // VALRELIOProcessException carrying the tag name.
            if( name.Equals("executor"))
            {
                parser = new ExecutorParser();
            }
            else if( name.Equals("parameter") || name.Equals("executorParameter"))
            {
                parser = new ExecutorParameterParser();
            }
            else
            {
                throw new VALRELIOProcessException("000009$UNKNOW_EXECUTOR_TAG",name);
            }
            // Setting itself as Factory lets the new parser's own children be created by this
            // method too.
            parser.Factory = this;
            return parser;
        }

        public IParser CreateParser(object obj)
        {
             // Chooses by runtime type. A null obj fails both checks and then throws
             // NullReferenceException at obj.GetType().
             if (obj is Executor)
             {
                 return CreateParser("executor");
             }
             if (obj is ExecutorParameter)
             {
                 return CreateParser("parameter");
             }
             else
             {
                 throw new VALRELIOProcessException("000010$UNKNOW_EXECUTOR_TYPE", obj.GetType().ToString());
             }

        }

        public virtual string GetElementName(object obj)
        {
            // Returns executor for any object, parameters included.
            return "executor";
        }
        #endregion

        #region 其他方法

        protected override void DoSerialize()
        {
            // Does not call base serialization, so only the executor elements are written.
            DoSerializeList(Executors,"executor",true);
        }

        public override void Clear()
        {
            base.Clear();
            Executors.Clear();
        }

        #endregion

        #region 属性

        public List<Executor> Executors
        {
            get { return (List<Executor>) Object; }
        }

        #endregion
    }

    /// <summary>
    /// 参数
    /// </summary>
    public class ParameterParser:NamedValueParser
    {
        #region 属性

        public Parameter Parameter
        {
            get { return (Parameter) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new Parameter();
        }


        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            Parameter.ValueName = _content.GetAttributeStringValue("valueName","");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("valueName",Parameter.ValueName,"");
        }

        #endregion
    }

    /// <summary>
    /// 执行者参数解析器
    /// </summary>
    public class ExecutorParameterParser : ParameterParser
    {
        #region 属性

        /// <summary>
        /// Hides the inherited Parameter property with the narrower ExecutorParameter type, read
        /// from the object field directly.
        /// </summary>
        public ExecutorParameter Parameter
        {
            get { return (ExecutorParameter) _object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new ExecutorParameter();
        }

        #endregion
    }

    /// <summary>
    /// 包含执行参数的执行者解析器
    /// </summary>
    public class ExecutorParser : ExpressionParser
    {
        #region 属性

        public Executor Executor
        {
            get { return (Executor) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new Executor();
        }


        /// <summary>
        /// Ignores names and parses every child. A parameter element is requested from the factory
        /// as executorParameter, so a factory that tells the two tags apart supplies the executor
        /// variant.
        /// </summary>
        protected override void DoParseChildren(params string[] names)
        {
            List<IXMLNode> nodes = this._content.GetChildren();
            foreach (IXMLNode node in nodes)
            {
              
                IParser parser;
                if( node.GetName().Equals("parameter"))
                {
                    parser = Factory.CreateParser("executorParameter");
                }
                else
                {
                    parser = Factory.CreateParser(node.GetName());
                }
                DoParseChildNode(node,parser);
              
            }
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Parameters are recognized by type; other children take the base route.
            if (parser.Object is ExecutorParameter)
            {
                Executor.Parameters.Add((ExecutorParameter)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            // Parameters follow the inherited lang, name and value attributes.
            DoSerializeList(Executor.Parameters,"",false);
        }

        public override void Clear()
        {
            base.Clear();
            Executor.Parameters.Clear();
        }

        #endregion
    }
}
