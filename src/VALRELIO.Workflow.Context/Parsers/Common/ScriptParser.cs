/*
 * Reads and writes a script: its text sits in the script attribute, and any Property children are
 * kept in Properties.
 */
using System;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class ScriptParser:ParserImpl
    {
        #region 属性

        public Script Script
        {
            get { return (Script) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new Script();
        }


        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Properties are recognized by object type, not tag, whereas DoSerialize writes them
            // under propertyRef.
            if( parser.Object is Property)
            {
                Script.Properties.Add((Property)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node,parser);
            }
        }

        protected override void DoParseAttribute()
        {
            // Does not call the base attribute step; a missing script attribute becomes empty.
            Script.ScriptString = _content.GetAttributeStringValue("script","");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("script",Script.ScriptString,"");
            DoSerializeList(Script.Properties,"propertyRef",false);
        }

        #endregion
    }
}
