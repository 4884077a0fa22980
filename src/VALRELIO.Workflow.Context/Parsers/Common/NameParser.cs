/*
 * Three parsers stacked by inheritance read growing attribute sets: Name has lang and value,
 * NamedValue adds type and name, and Attribute adds id and description. Each override calls its
 * base first, so an attribute element is read and written with all six attributes in that order.
 */
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class NameParser:ParserImpl
    {
        #region 属性

        public Name Name
        {
            // Reads the object field directly, while the subclasses' properties go through Object.
            get { return (Name) _object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new Name();
        }


        protected override void DoParseAttribute()
        {
            // Does not call the base attribute step; a missing lang or value becomes empty.
            Name.Lang = _content.GetAttributeStringValue("lang", "");
            Name.Value = _content.GetAttributeStringValue("value", "");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("lang",Name.Lang,"");
            _content.SetAttributeStringValue("value",Name.Value,"");

        }

        #endregion
    }

    public class NamedValueParser:NameParser
    {
        #region 属性

        public NamedValue NamedValue
        {
            get { return (NamedValue) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new NamedValue();
        }


        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            NamedValue.Type = _content.GetAttributeStringValue("type","");
            // The name attribute goes to NamedValue.Name, separate from the value attribute read
            // by the base.
            NamedValue.Name = _content.GetAttributeStringValue("name", "");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("type",NamedValue.Type,"");
            _content.SetAttributeStringValue("name",NamedValue.Name,"");
        }

        #endregion

      
    }

    public class AttributeParser : NamedValueParser
    {
        #region 属性

        public Attribute Attribute
        {
            get { return (Attribute) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new Attribute();
        }


        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            Attribute.ID = _content.GetAttributeStringValue("id","");
            Attribute.Description = _content.GetAttributeStringValue("description", "");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("id", Attribute.ID, "");
            _content.SetAttributeStringValue("description", Attribute.Description, "");
        }

        #endregion
    }

}
