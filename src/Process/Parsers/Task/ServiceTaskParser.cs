/*
 * Parses a ServiceTask. Children handled by a ServiceParser fill the task's existing Service
 * object, AdvanceRule children are appended to AdvanceRules, and everything else goes to the
 * handler-task logic. Serialization writes the inherited content, then the service, then the
 * advance rules.
 */
using System;

using VALRELIO.Workflow.Process.Parsers.Common;

using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Process.Parsers.Tasks	
{
    public class ServiceTaskParser : HandlerTaskParser
    {
        protected override object DoCreateObject()
        {
            return new ServiceTask();
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();            
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            // Matching on the parser type means any node handled by a ServiceParser, whatever its
            // name, writes into the one Service instance.
            if (parser is ServiceParser)
            {
                parser.Object = ServiceTask.Service;
                return;
            }

            base.DoBeforeParseChildNode(node, parser);
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // A Handler object is not caught here; it reaches the base, which stores it as the
            // task's Handler.
            if (parser.Object is AdvanceRule)
            {
                ServiceTask.AdvanceRules.Add((AdvanceRule)parser.Object);
                return;
            }

            base.DoAfterParseChildNode(node, parser);
        }        

        protected override void DoSerialize()
        {
            base.DoSerialize();

            DoSerializeObject(ServiceTask.Service, "");
            DoSerializeList<Rule>(ServiceTask.AdvanceRules, "", true);
        }

        public ServiceTask ServiceTask
        {
            get
            {
                return (ServiceTask)Object;
            }
        }
    }
}
