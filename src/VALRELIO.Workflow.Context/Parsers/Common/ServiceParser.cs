/*
 * Reads and writes a service call: service and method attributes, parameter children and Property
 * children. ServiceParser asks its factory for serviceParameter whenever it meets a parameter
 * element. ServiceParameterParser and SignalParameterParser only change the object type that
 * ParameterParser creates.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class ServiceParser : ParserImpl
    {
        #region 属性

        public Service Service
        {
            get { return (Service) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new Service();
        }


        protected override void DoParseChildren(params string[] names)
        {
           // Ignores names and parses every child through the factory.
           List<IXMLNode> nodes = this._content.GetChildren();
            foreach (IXMLNode node in nodes)
            {
                IParser parser;
                if (node.GetName().Equals("parameter"))
                {
                    parser = Factory.CreateParser("serviceParameter");
                }
                else
                {
                      parser = Factory.CreateParser(node.GetName());
                }
                 
                DoParseChildNode(node, parser);

            }
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // ServiceParameter is checked before Property; anything else goes to the base route.
            if( parser.Object is ServiceParameter)
            {
                Service.Parameters.Add((ServiceParameter)parser.Object);
            }
            else
            if(parser.Object is Property)
            {
                Service.Properties.Add((Property)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }

        protected override void DoParseAttribute()
        {
            // Does not call the base attribute step; missing attributes become empty.
            Service.ServiceMame = _content.GetAttributeStringValue("service","");
            Service.MethodName = _content.GetAttributeStringValue("method","");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("service",Service.ServiceMame,"");
            _content.SetAttributeStringValue("method",Service.MethodName,"");
            // Parameters and properties are written after the two attributes, the properties under
            // the propertyRef tag.
            DoSerializeList(Service.Parameters,"",false);
            DoSerializeList(Service.Properties, "propertyRef",false);

        }

        #endregion
    }

    /// <summary>
    /// 服务方法参数解析器
    /// </summary>
    public class ServiceParameterParser : ParameterParser
    {
        #region 属性

        public ServiceParameter Parameter
        {
            // Hides the inherited Parameter property with the narrower type, read from the object
            // field directly.
            get { return (ServiceParameter) _object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new ServiceParameter();
        }

        #endregion
    }

    public class SignalParameterParser : ParameterParser
    {
        #region 属性

        public SignalParameter Parameter
        {
            // Same narrowing as ServiceParameterParser, but read through Object.
            get { return (SignalParameter)Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new SignalParameter();
        }

        #endregion
    }
}
