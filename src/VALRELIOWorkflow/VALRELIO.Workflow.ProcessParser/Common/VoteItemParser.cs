/*
 * Maps a vote item element to a VoteItem: the selected flag, the trigger and proport strings, and
 * a set of Name values. Any child whose parsed object is a Name is added to Values regardless of
 * its tag. Serialization writes every value back as a value element.
 */
using System;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers.Common
{
    #region VoteItemParser
    public class VoteItemParser : ParserImpl
    {
        #region Public Methods
        protected override object DoCreateObject()
        {
            return new VoteItem();
        }
        /// <summary>
        /// This override does not call base.DoParseAttribute, so only these three attributes are
        /// read. The selected attribute is read with false passed as the default.
        /// </summary>
        protected override void DoParseAttribute()
        {
            VoteItem.Selected = _content.GetAttributeBoolValue("selected", false);
            VoteItem.Trigger = _content.GetAttributeStringValue("trigger", "");
            VoteItem.Proport = _content.GetAttributeStringValue("proport", "");
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeBoolValue("selected", VoteItem.Selected);
            _content.SetAttributeStringValue("trigger", VoteItem.Trigger);
            _content.SetAttributeStringValue("proport", VoteItem.Proport);
            DoSerializeDinctionary<Name>(VoteItem.Values.Values, "value");
        }
        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            if (parser.Object is Name)
            {
                VoteItem.Values.AddObject((Name)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }
        #endregion
        #region Properties

        public VoteItem VoteItem
        {
            get { return (VoteItem)Object; }
        }

        #endregion
    }
    #endregion
}
