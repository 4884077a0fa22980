/*
 * Maps a tips item element to a TipsItem: three string attributes (lang, topics and content) plus
 * any number of Hotkey children collected into Hotkeys. Serialization writes the same three
 * attributes after the base content, then writes the hotkey list.
 */
using System;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers.Common
{
    #region TipsItemParser
    public class TipsItemParser : ParserImpl
    {
        #region Public Methods
        protected override object DoCreateObject()
        {
            return new TipsItem();
        }
        /// <summary>
        /// This override does not call base.DoParseAttribute, so only these three attributes are
        /// read.
        /// </summary>
        protected override void DoParseAttribute()
        {
            TipsItem.Lang = _content.GetAttributeStringValue("lang", "");
            TipsItem.Topics = _content.GetAttributeStringValue("topics", "");
            TipsItem.Content = _content.GetAttributeStringValue("content", "");
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("lang", TipsItem.Lang);
            _content.SetAttributeStringValue("topics", TipsItem.Topics);
            _content.SetAttributeStringValue("content", TipsItem.Content);
            DoSerializeList<Hotkey>(TipsItem.Hotkeys);
        }
        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Hotkeys are matched on the parsed object's type, so a Hotkey under any tag name is
            // accepted.
            if (parser.Object is Hotkey)
            {
                TipsItem.Hotkeys.Add((Hotkey)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }
        #endregion

        #region Properties

        public TipsItem TipsItem
        {
            get { return (TipsItem)_object; }
        }

        #endregion
    }
    #endregion TipsItemParser
}
