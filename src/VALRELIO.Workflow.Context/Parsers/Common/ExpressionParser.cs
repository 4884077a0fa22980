/*
 * Reads and writes expressions as lang, name and value attributes. ConditionParser extends this
 * for conditions that also hold a list of items: on input it maps item elements to the factory's
 * conditionItem parser, and on output it writes its items back under the item tag, so both
 * directions use the same name.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class ExpressionParser : ParserImpl
    {
        #region 属性

        public Expression Expression
        {
            get { return (Expression)Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            // Created with a null argument; DoParseAttribute then fills lang, name and value.
            return new Expression(null);
        }


        protected override void DoParseAttribute()
        {
            // Does not call the base attribute step; missing attributes become empty strings.
            Expression.Lang = _content.GetAttributeStringValue("lang", "");
            Expression.Name = _content.GetAttributeStringValue("name", "");
            Expression.Value = _content.GetAttributeStringValue("value", "");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("lang", Expression.Lang, "");
            _content.SetAttributeStringValue("name", Expression.Name, "");
            _content.SetAttributeStringValue("value", Expression.Value, "");
        }

        #endregion
    }

       public  class ConditionParser : ExpressionParser
    {

        public Condition Condition
        {
            get { return (Condition) Object; }
        }
        protected override object DoCreateObject()
        {
            // Created with the argument true; DoParseAttribute then sets Value from the value
            // attribute, or empty if absent.
            return new Condition("true");
        }

        /// <summary>
        /// Ignores names and parses every child through the factory, translating item to
        /// conditionItem.
        /// </summary>
        protected override void DoParseChildren(params string[] names)
        {
            List<IXMLNode> nodes = this._content.GetChildren();
            foreach (IXMLNode node in nodes)
            {
                IParser parser;
                if (node.GetName().Equals("item"))
                {
                    parser = Factory.CreateParser("conditionItem");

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
            // Items are recognized by object type, not by tag.
            if( parser.Object is ConditionItem)
            {
                Condition.Items.Add( (ConditionItem)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node,parser);
            }
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            DoSerializeList(Condition.Items,"item",false);
        }

        public override void Clear()
        {
           base.Clear();
            Condition.Items.Clear();
        }

      
    }
   
}
