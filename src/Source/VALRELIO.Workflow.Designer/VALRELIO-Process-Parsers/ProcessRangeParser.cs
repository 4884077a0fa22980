/*
 * Two parsers that differ from their bases only in the object they create, a ProcessRange and a
 * Range. Everything else is left to ProcessNodeContainerParser and NodeContainerParser.
 */
using System;

using VALRELIO.Workflow.Process.Parsers;
using VALRELIO.Workflow.Process.Common;


namespace VALRELIO.Workflow.Process.Parsers
{
    /// <summary>
    /// 过程范围解析器。
    /// </summary>
    public class ProcessRangeParser : ProcessNodeContainerParser
    {
        /// <summary>
        /// 获取过程范围对象。
        /// </summary>
        /// <returns>对象。</returns>
        protected override object DoCreateObject()
        {
            return new ProcessRange();
        }
    }

    /// <summary>
    /// 范围解析器。
    /// </summary>
    public class RangeParser : NodeContainerParser
    {
        /// <summary>
        /// 获取范围对象。
        /// </summary>
        /// <returns>对象。</returns>
        protected override object DoCreateObject()
        {
            return new Range();
        }
    }
}
