/*
 * Base parser for tasks driven by a single Handler. A Handler child becomes the task's Handler,
 * and a later one replaces an earlier one. Serialization writes the handler after the task-unit
 * attributes. Several subclasses change only which task type DoCreateObject creates.
 */
using System;

using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public class HandlerTaskParser : TaskUnitParser
    {
        protected override object DoCreateObject()
        {
            return new HandlerTask();
        }        

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            if (parser.Object is Handler)
            {
                HandlerTask.Handler = (Handler)parser.Object;
                return;
            }

            base.DoAfterParseChildNode(node, parser);
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();            
            // The type test protects the cast inside HandlerTask. With no handler set, nothing
            // beyond the base output is written.
            if (_object is HandlerTask && HandlerTask.Handler != null)
            {
                DoSerializeObject(HandlerTask.Handler);
            }
        }
        
        public VALRELIO.Workflow.Process.Tasks.HandlerTask HandlerTask
        {
            get
            {
                return (VALRELIO.Workflow.Process.Tasks.HandlerTask)_object;
            }
        }
    }    
}
