/*
 * Maps a tips element to Tips: a mode attribute, TipsItem children added through AddTipsItem, and
 * Executor children collected as receivers. On output the receivers are written as receiver
 * elements, and the items are written from the Items dictionary.
 */
using System;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers.Common
{
    #region TipsParser
    public class TipsParser : ParserImpl
    {
        #region Public Methods
        protected override object DoCreateObject()
        {
            return new Tips();
        }

        protected override void DoParseAttribute()
        {
            Tips.Mode = _content.GetAttributeStringValue("mode", "");
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Children are sorted by object type, not by tag, so an Executor under any tag becomes
            // a receiver.
            if (parser.Object is TipsItem)
            {
                Tips.AddTipsItem((TipsItem)parser.Object);
            }
            else if (parser.Object is Executor)
            {
                Tips.Receivers.Add((Executor)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("mode", Tips.Mode);
            DoSerializeList<Executor>(Tips.Receivers, "receiver");
            DoSerializeDinctionary<TipsItem>(Tips.Items);
        }
        #endregion

        #region Properties

        public Tips Tips
        {
            get { return (Tips)Object; }
        }

        #endregion
    }
    #endregion TipsParser
}
