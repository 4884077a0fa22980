/*
 * Reads and writes an approval element: result and mustRemark attributes, vote item children, and
 * remark children kept in a dictionary of Name entries. Child results are routed first by type and
 * then by tag, and DoSerialize writes remarks back under the same remark tag.
 */
using System;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class ApprovalParser : ParserImpl
    {
        #region 属性

        public Approval Approval
        {
            get { return (Approval) Object; }
        }

        #endregion

        #region 重写方法

        protected override object DoCreateObject()
        {
            return new Approval();
        }


        protected override void DoParseAttribute()
        {
            // Does not call the base attribute step. A missing result becomes empty and a missing
            // mustRemark becomes false.
            Approval.Result = _content.GetAttributeStringValue("result", "");
            Approval.MustRemark = _content.GetAttributeBoolValue("mustRemark", false);
        }


        protected override void DoSerialize()
        {
            base.DoSerialize();
            _content.SetAttributeStringValue("result", Approval.Result, "");
            _content.SetAttributeBoolValue("mustRemark", Approval.MustRemark, false);
            DoSerializeList(Approval.Items,"",true);
            DoSerializeDinctionary(Approval.Remark.Values, "remark", true);
            
        }


        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // The type check comes first, so a VoteItem is filed as a vote even under a remark
            // tag. A remark result that is not a Name throws InvalidCastException.
            if( parser.Object is VoteItem)
            {
                Approval.AddVoteItem((VoteItem)parser.Object);
            }
            else if(node.GetName().Equals("remark"))
            {
                Approval.Remark.AddObject((Name)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node,parser);
            }
        }


        public override void Clear()
        {
            base.Clear();
            Approval.Remark.Values.Clear();
            Approval.Items.Clear();
        }

        #endregion
    }
}
