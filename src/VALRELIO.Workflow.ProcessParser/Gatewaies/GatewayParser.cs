/*
 * Abstract base shared by the gateway parsers; it adds nothing to UnitParser.
 */
namespace VALRELIO.Workflow.Process.Parsers.Gatewaies
{
    public abstract class GatewayParser :UnitParser
    {
        protected GatewayParser()
        {
        }
    }
}
