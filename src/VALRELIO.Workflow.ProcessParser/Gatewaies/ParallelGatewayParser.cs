/*
 * Creates a ParallelGateway and exposes it as a typed property. All attribute, child and
 * serialization work comes from the gateway base parser.
 */
using VALRELIO.Workflow.Process.Gatewaies;

namespace VALRELIO.Workflow.Process.Parsers.Gatewaies
{
    public class ParallelGatewayParser : GatewayParser
    {
        #region Public Methods

        protected override object DoCreateObject()
        {
            return new ParallelGateway();
        }
        #endregion

        #region Properties

        public ParallelGateway ParallelGateway
        {
            get { return (ParallelGateway)_object; }
        }
        #endregion
    }
}
