/*
 * Holds a plain List<NamedValue> and is its own factory: every child element, whatever its tag,
 * gets a fresh NamedValueParser, and the list is written back as namedValue elements.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class NamedValueListParser : ParserImpl, IParserFactory
    {
        #region 属性

        public List<NamedValue> NamedValues
        {
            get { return (List<NamedValue>) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new List<NamedValue>();
        }


        protected override void DoParseAttribute()
        {
          
        }

      

        protected override void DoAfterParseChildNode(IXMLNode node,IParser parser)
        {
            // Each child result is cast to NamedValue.
            NamedValues.Add((NamedValue) parser.Object);
        }

        #endregion

        #region IParserFactory 成员

        public IParser CreateParser(string name)
        {
            // Returns a new NamedValueParser regardless of the name; unlike ExecutorListParser, it
            // does not set the new parser's Factory here.
            return new NamedValueParser();
        }

        public IParser CreateParser(object obj)
        {
            return new NamedValueParser();
        }

        public virtual string GetElementName(object obj)
        {
            return "namedValue";
        }
        #endregion

        #region 其他方法

        protected override void DoSerialize()
        {
            // Skips base serialization, so only the list items are written.
            DoSerializeList(NamedValues,"namedValue",true);

        }

        #endregion
    }
}
