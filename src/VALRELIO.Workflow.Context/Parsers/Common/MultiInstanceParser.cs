/*
 * Reads a multi-instance expression whose execute mode may come from either of two attributes, and
 * writes it back under one of them.
 */
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class  MultiInstanceParser : ExpressionParser
    {
        #region 属性

        public MultiInstance MultiInstance
        {
            get { return (MultiInstance) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new MultiInstance();
        }


        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            MultiInstance.ExecuteMode = _content.GetAttributeStringValue("mode", "");
            // Falls back to executeMode when mode is missing or empty. For example, an element
            // with only executeMode set to parallel yields ExecuteMode parallel, which DoSerialize
            // then writes as mode.
            if( string.IsNullOrEmpty(MultiInstance.ExecuteMode))
            {
                MultiInstance.ExecuteMode = _content.GetAttributeStringValue("executeMode","");
            }
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("mode", MultiInstance.ExecuteMode,"");
        }

        public override void Clear()
        {
            base.Clear();
        }

        #endregion
    }
}
