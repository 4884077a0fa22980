/*
 * Reads and writes a trigger element with action and mode attributes, and keeps every parsed child
 * object, whatever its type, in an untyped Objects list.
 */
using System;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class BaseTriggerParser : ParserImpl
    {
        #region 属性

        public BaseTrigger BaseTrigger
        {
            get { return (BaseTrigger) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new BaseTrigger();
        }

       
        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("action",BaseTrigger.Action,"");
            _content.SetAttributeStringValue("mode", BaseTrigger.Mode, "");
            DoSerializeList2(BaseTrigger.Objects);
        }


        protected override void DoParseAttribute()
        {
            // The current values serve as defaults, so a missing attribute leaves Action or Mode
            // as the object already had it.
            BaseTrigger.Action = _content.GetAttributeStringValue("action", BaseTrigger.Action);
            BaseTrigger.Mode = _content.GetAttributeStringValue("mode", BaseTrigger.Mode);
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            base.DoAfterParseChildNode(node, parser);
            // Added after the base handling, so each child lands in Objects even if the base
            // method also processed it.
            BaseTrigger.Objects.Add(parser.Object);
        }

        public override void Clear()
        {
            base.Clear();
        }

        #endregion
    }
}
