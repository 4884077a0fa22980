/*
 * Reads and writes a complex gateway, which differs from the other gateways by holding two rule
 * lists. Objects produced by nested parsers are sorted by type: fork rules and join rules go into
 * their own lists, and anything else goes to the gateway base handling. Serialization writes the
 * fork rules before the join rules. Clear empties both lists after the base reset.
 */
using System;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Gatewaies;
using VALRELIO.Workflow.Process.Operations;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Process.Parsers.Gatewaies
{
    public class ComplexGatewayParser : GatewayParser
    {
        #region Public Methods
        protected override object DoCreateObject()
        {
            return new ComplexGateway();
        }
        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            DoSerializeList<Rule>(ComplexGateway.ForkRules);
            DoSerializeList<Rule>(ComplexGateway.JoinRules);          
        }
        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            object o = parser.Object;
            // ForkRule is tested before JoinRule. An object that matches neither falls through to
            // the base, so a rule of another kind is not added to either list here.
            if (o is ForkRule)
            {
                ComplexGateway.AddForkRule((ForkRule)o);
            }
            else if (o is JoinRule)
            {
                ComplexGateway.AddJoinRule((JoinRule)o);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }

        public override void Clear()
        {
            base.Clear();
            ComplexGateway.ForkRules.Clear();
            ComplexGateway.JoinRules.Clear();
        }
        #endregion
        #region Properties

        public ComplexGateway ComplexGateway
        {
            get { return (ComplexGateway)_object; }
        }
        #endregion
    }
}
