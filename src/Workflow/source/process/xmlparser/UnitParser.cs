/*
 * Extends node parsing for units with their multi-instance settings. These are parsed into the
 * unit's existing MultiInstance object, written only when enabled, and cleared together with the
 * node data.
 */
using System;

namespace VALRELIO.Workflow.Process.Parsers
{
    public abstract class UnitParser : NodeParser
    {
        /// <summary>
        /// 在解析子节点之前对与某个子节点, 其需要的解析媒介(Parser)进行一些初期的准备工作
        /// </summary>
        /// <param name="node">子节点</param>
        /// <param name="parser">媒介</param>
        protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
        {
            base.DoBeforeParseChildNode(node, parser);
            //对于多实例子节点
            if (parser is VALRELIO.Workflow.Process.Parsers.Common.MultiInstanceParser)
            {
                // Hands the unit's own MultiInstance to the child parser. With ParserImpl's
                // create-only-if-null step, the parsed values then land in that object.
                parser.Object = Unit.MultiInstance;
            }
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            // A disabled multi-instance produces no child element.
            if (Unit.MultiInstance.Enabled)
                DoSerializeObject(Unit.MultiInstance);

        }

        public override void Clear()
        {
            base.Clear();
            Unit.MultiInstance.Clear();
        }

        public Unit Unit
        {
            get { return (Unit)Object;}
        }
    }
}
