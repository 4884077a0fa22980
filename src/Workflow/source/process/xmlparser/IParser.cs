/*
 * Contract for a parser bound to one process. Process, Object and Factory are set on it;
 * XMLToObject reads an element into Object, and ObjectToXML writes Object under an element.
 */
using System;

namespace VALRELIO.Workflow.Process.Parsers
{
    /// <summary>
    /// 解析器：在XML节点和流程对象之间相互转换
    /// </summary>
    public interface IParser
    {
        Process Process { get; set; }

        Object Object { get; set; }

        IParserFactory Factory { get; set; }

        void XMLToObject(IXMLNode rootNode);

        void ObjectToXML(IXMLNode rootNode);

        void Init();

        void Clear();
    }
}
