/*
 * Parses a gateway that branches on a condition to a true unit and a false unit. The condition can
 * come from a condition attribute, stored in Condition.Value, or from a condition child parsed
 * straight into the gateway's existing Condition object. The branch targets are stored in the XML
 * as unit codes in trueRef and falseRef. They become unit objects only in Init, through
 * Process.TryGetUnitByID.
 */
using System;
using VALRELIO.Workflow.Process.Gatewaies;

namespace VALRELIO.Workflow.Process.Parsers.Gatewaies
{
    public class ConditionGatewayParser : GatewayParser
    {
        #region Public Methods
        protected override object DoCreateObject()
        {
            return new ConditionGateway();
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            ConditionGateway.Condition.Value = _content.GetAttributeStringValue("condition", "");
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            //if the node name of the Xml child node is Condition
            if (node.GetName().Equals("condition"))
            {
                //Assign the Condition object contained in condition gateway object to the parser
                parser.Object = ConditionGateway.Condition;
            }
            else
            {
                base.DoBeforeParseChildNode(node, parser);
            }
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();

            // A null branch writes no attribute, so when Init reads that element back it gets the
            // empty default code.
            if (ConditionGateway.TrueUnit != null)
            {
                _content.SetAttributeStringValue("trueRef", ConditionGateway.TrueUnit.Code);
            }
            if (ConditionGateway.FalseUnit != null)
            {
                _content.SetAttributeStringValue("falseRef", ConditionGateway.FalseUnit.Code);
            }

            // The condition is always written as a condition child; there is no enabled check
            // here.
            DoSerializeObject(ConditionGateway.Condition, "condition");
        }

        public override void Clear()
        {
            base.Clear();
            ConditionGateway.Condition.Clear();
        }

        public override void Init()
        {
            base.Init();
            //get TrueUnit
            string unitCodeTrue = _content.GetAttributeStringValue("trueRef", "");

            //get FalseUnit
            string unitCodeFalse = _content.GetAttributeStringValue("falseRef", "");

            // The lookup happens here rather than while attributes are parsed, so the codes are
            // resolved against whatever units Process holds when Init is called.
            ConditionGateway.TrueUnit = Process.TryGetUnitByID(unitCodeTrue, true);
            ConditionGateway.FalseUnit = Process.TryGetUnitByID(unitCodeFalse, true);
        }
        #endregion

        #region Properties

        public ConditionGateway ConditionGateway
        {
            get { return (ConditionGateway)_object; }
        }
        #endregion
    }
}
