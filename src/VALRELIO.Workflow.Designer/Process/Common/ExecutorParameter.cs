/*
 * A Parameter subtype for executors that adds nothing beyond its constructor.
 */
using System.Xml.Serialization;

namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 执行者参数
    /// </summary>  
    public class ExecutorParameter : Parameter
    {
        public ExecutorParameter()
        {
        }
    }
}
