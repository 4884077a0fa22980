/*
 * Creates an ExclusiveGateway and exposes it as a typed property. All attribute, child and
 * serialization work comes from the gateway base parser.
 */
using VALRELIO.Workflow.Process.Gatewaies;

namespace VALRELIO.Workflow.Process.Parsers.Gatewaies
{
    public class ExclusiveGatewayParser : GatewayParser
    {
        #region Public Methods
        protected override object DoCreateObject()
        {
            return new ExclusiveGateway();
        }

        #endregion

        #region Properties

        public ExclusiveGateway ExclusiveGateway
        {
            get { return (ExclusiveGateway)_object; }
        }
        #endregion
    }
}
