/*
 * Reads and writes an operation: hokey and confirm flags, ui and action pairs of name and value,
 * and three dictionaries of Name entries for names, results and remarks. Child elements are routed
 * by tag to the dictionary of the same name, and DoSerialize writes each dictionary back under
 * that tag.
 */
using System;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class OperateParser : ParserImpl
    {
        #region 属性

        public Operate Operate
        {
            get { return (Operate) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new Operate();
        }

      
        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeBoolValue("hokey", Operate.Hotkey, false);
            _content.SetAttributeBoolValue("confirm", Operate.Confirm, false);
            // The ui pair is written only when UI.Value is non-empty, so a UI with a name but no
            // value writes neither attribute. The same rule applies to action below.
            if( !string.IsNullOrEmpty(Operate.UI.Value))
            {
                _content.SetAttributeStringValue("ui-name", Operate.UI.Name, "");
                _content.SetAttributeStringValue("ui", Operate.UI.Value, "");
            }
            if(!string.IsNullOrEmpty(Operate.Action.Value))
            {
                _content.SetAttributeStringValue("action-name", Operate.Action.Name, "");
                _content.SetAttributeStringValue("action", Operate.Action.Value, "");
            }
            DoSerializeDinctionary(Operate.Names.Values, "name", true);
            DoSerializeDinctionary(Operate.Results.Values, "result", true);
            DoSerializeDinctionary(Operate.Remarks.Values, "remark", true);
        }



        protected override void DoParseAttribute()
        {
            // A missing hokey or confirm attribute keeps the object's current value.
            Operate.Hotkey = _content.GetAttributeBoolValue("hokey", Operate.Hotkey);
            Operate.Confirm = _content.GetAttributeBoolValue("confirm", Operate.Confirm);
            Operate.UI.Value = _content.GetAttributeStringValue("ui", Operate.Action.Value);
            Operate.UI.Name = _content.GetAttributeStringValue("ui-name", Operate.Action.Value);
            Operate.Action.Value = _content.GetAttributeStringValue("action", Operate.Action.Value);
            Operate.Action.Name = _content.GetAttributeStringValue("action-name", Operate.Action.Value);
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // A child under one of these tags must yield a Name, otherwise the cast throws
            // InvalidCastException; other tags go to the base route.
            if( node.GetName().Equals("name"))
            {
                Operate.Names.AddObject((Name)parser.Object);
            }
            else if( node.GetName().Equals("result"))
            {
                Operate.Results.AddObject((Name)parser.Object);
            }
            else if( node.GetName().Equals("remark"))
            {
                Operate.Remarks.AddObject((Name)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node,parser);
            }
        }


        public override void Clear()
        {
            base.Clear();
            Operate.Names.Clear();
            Operate.Results.Clear();
            Operate.Remarks.Clear();
            // UI and Action are cleared in place along with the three dictionaries.
            Operate.UI.Clear();
            Operate.Action.Clear();
        }

        #endregion
    }
}
