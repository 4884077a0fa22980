/*
 * Reads and writes a property: the inherited lang, value, type and name attributes plus id, must,
 * defaultValue, description and kind.
 */
using System;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class PropertyParser: NamedValueParser
    {
        #region 属性

        public Property Property
        {
            get { return (Property) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new Property();
        }


        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            Property.ID = _content.GetAttributeStringValue("id","");
            // must is the only boolean here and defaults to false when absent; every other missing
            // attribute becomes the empty string.
            Property.Must = _content.GetAttributeBoolValue("must",false);
            Property.DefaultValue = _content.GetAttributeStringValue("defaultValue","");
            Property.Description = _content.GetAttributeStringValue("description","");
            Property.Kind = _content.GetAttributeStringValue("kind","");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
           // Same attribute names as parsing, written after the inherited ones.
           _content.SetAttributeStringValue("id",Property.ID,"");
           _content.SetAttributeBoolValue("must", Property.Must, false);
           _content.SetAttributeStringValue("defaultValue", Property.DefaultValue, "");
           _content.SetAttributeStringValue("description", Property.Description, "");
           _content.SetAttributeStringValue("kind", Property.Kind, "");
        }

        #endregion
    }
}
