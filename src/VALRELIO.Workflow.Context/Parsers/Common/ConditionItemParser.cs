/*
 * Maps a condition item element to and from the seven string properties of ConditionItem, one
 * attribute each: bSymbol, source, sourceName, operator, value, aSymbol and logic.
 */
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public  class ConditionItemParser:ParserImpl
    {
        #region 属性

        public ConditionItem ConditionItem
        {
            get { return (ConditionItem) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new ConditionItem();
        }


        protected override void DoParseAttribute()
        {
            // Does not call the base attribute step, and each missing attribute becomes the empty
            // string. For example, an element with only operator and value gives empty symbols,
            // source, sourceName and logic.
            ConditionItem.BeforeSymbol = _content.GetAttributeStringValue("bSymbol", "");
            ConditionItem.Source = _content.GetAttributeStringValue("source","");
            ConditionItem.SourceName = _content.GetAttributeStringValue("sourceName", "");
            ConditionItem.Operator = _content.GetAttributeStringValue("operator","");
            ConditionItem.Value = _content.GetAttributeStringValue("value","");
            ConditionItem.AfterSymbol = _content.GetAttributeStringValue("aSymbol","");
            ConditionItem.Logic = _content.GetAttributeStringValue("logic","");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            // Uses the same attribute names as DoParseAttribute, after the base output.
            _content.SetAttributeStringValue("bSymbol", ConditionItem.BeforeSymbol, "");
            _content.SetAttributeStringValue("source", ConditionItem.Source, "");
            _content.SetAttributeStringValue("sourceName",ConditionItem.SourceName,"");
            _content.SetAttributeStringValue("operator", ConditionItem.Operator, "");
            _content.SetAttributeStringValue("value", ConditionItem.Value, "");
            _content.SetAttributeStringValue("aSymbol", ConditionItem.AfterSymbol, "");
            _content.SetAttributeStringValue("logic", ConditionItem.Logic, "");
        }

        #endregion
    }
}
