/*
 * Parses a ScriptTask. Any child handled by a ScriptParser is directed into the task's existing
 * Script object. Serialization always writes that script after the handler-task content.
 */
using System;

using VALRELIO.Workflow.Process.Parsers.Common;
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class ScriptTaskParser : HandlerTaskParser
    {
        protected override object DoCreateObject()
        {
            return new ScriptTask();
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();            
        }

        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            // The check is on the parser type, not the node name. Every node a ScriptParser
            // handles fills the same Script instance, so a second script node writes over the
            // first.
            if (parser is ScriptParser)
            {
                parser.Object = ScriptTask.Script;
                return;
            }

            base.DoBeforeParseChildNode(node, parser);
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();

            DoSerializeObject(ScriptTask.Script, "");
        }

        public ScriptTask ScriptTask
        {
            get
            {
                return (ScriptTask)Object;
            }
        }
    }
}
