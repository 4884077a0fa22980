/*
 * Maps a vote element to a Vote: an integer count, a view flag, vote items, and two sets of
 * expressions called topics and description. Because both sets hold Expression objects,
 * DoAfterParseChildNode tells them apart by the child's tag name. Serialization writes them back
 * under those same tags, so the tag names on both sides must stay in step.
 */
using System;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers.Common
{
    #region VoteParser
    public class VoteParser : ParserImpl
    {
        #region Public Methods
        protected override object DoCreateObject()
        {
            return new Vote();
        }
        protected override void DoParseAttribute()
        {
            // The count attribute is read with 0 passed as the default, and view with false.
            Vote.Count = _content.GetAttributeIntValue("count", 0);
            Vote.ViewData = _content.GetAttributeBoolValue("view", false);
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeIntValue("count", Vote.Count);
            _content.SetAttributeBoolValue("view", Vote.ViewData);
            DoSerializeList<VoteItem>(Vote.Items);
            DoSerializeDinctionary<Expression>(Vote.Topics.Values, "topics");
            DoSerializeDinctionary<Expression>(Vote.Description.Values, "description");
        }
        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            if (parser.Object is VoteItem)
            {
                Vote.AddVoteItem((VoteItem)parser.Object);
            }
            else if (parser.Object is Expression)
            {
                // For example, an Expression from a topics child goes to Topics and one from a
                // description child goes to Description. One from a condition child is dropped.
                // Any other tag raises VALRELIOProcessException carrying the object's type name.
                if (node.GetName().Equals("topics"))
                {
                    Vote.Topics.AddObject((Expression)parser.Object);
                }
                else if (node.GetName().Equals("description"))
                {
                    Vote.Description.AddObject((Expression)parser.Object);
                }
                else if (node.GetName().Equals("condition"))
                {
                    return;
                }
                else
                {
                    throw new VALRELIOProcessException("000008$UNKNOW_VOTE_TAG", parser.Object.GetType().ToString());
                }
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }
        /// <summary>
        /// Clear empties topics, description and items; Count and ViewData keep their values.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            Vote.Topics.Values.Clear();
            Vote.Description.Values.Clear();
            Vote.Items.Clear();
        }
        #endregion

        #region Properties

        public Vote Vote
        {
            get { return (Vote)Object; }
        }

        #endregion
    }
    #endregion
}
