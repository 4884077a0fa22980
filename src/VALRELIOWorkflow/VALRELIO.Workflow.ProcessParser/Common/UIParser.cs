using System;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers.Common
{
    #region UIParser
    /// <summary>
    /// Parses UI settings: a URL pair and a template pair, each stored as a name and a value.
    /// </summary>
    public class UIParser : ParserImpl
    {     
        #region Public Methods

        protected override object DoCreateObject()
        {
            return new UI();
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            //Set the url name attribute for the XML node according to the content of the URL Name struct(in UI object).
            _content.SetAttributeStringValue("url", UI.URL.Name);
            // Attribute "url" holds URL.Name and "url-name" holds URL.Value; DoParseAttribute
            // reads them the same way, so both must change together.
            _content.SetAttributeStringValue("url-name", UI.URL.Value);
            //Set the template name attribute for the XML node according to the content of the Template Name struct(in UI
            //object).
            _content.SetAttributeStringValue("template", UI.Template.Name);
            //Setting the template value as attribute string value for the XML node
            _content.SetAttributeStringValue("template-name", UI.Template.Value);
        }

        /// <summary>
        /// Missing attributes become empty strings; the base attribute parse is not called.
        /// </summary>
        protected override void DoParseAttribute()
        {            
            //Getting the URL name as attribute string value for the XML node
            UI.URL.Name = _content.GetAttributeStringValue("url", "");
            //Getting the URL value as attribute string value for the XML node
            UI.URL.Value = _content.GetAttributeStringValue("url-name", "");
            //Getting the template name as attribute string value for the XML node
            UI.Template.Name = _content.GetAttributeStringValue("template", "");
            //Getting the template value as attribute string value for the XML node
            UI.Template.Value = _content.GetAttributeStringValue("template-name", "");
        }
        #endregion

        #region Properties 

        public UI UI
        {
            get
            {
                return (UI)Object;
            }
        }

        #endregion
    }
    #endregion
}
