/*
 * Converts between a Process object and XML by finding the root's "process" element, wrapping it
 * in an XMLNodeImpl and passing it to a ProcessParser in either direction. The string overloads
 * parse text into an XDocument first.
 */
using System;
using System.Xml.Linq;

namespace VALRELIO.Workflow.Process.Parsers.XML
{
    public static class Utils
    {
        public static void XMLToProcess(XDocument docment,Process process)
        {
            // Looks only for an unqualified "process" child of the root, so one in a default
            // namespace would not match.
            var x = docment.Root.Element("process");
            var node = new XMLNodeImpl( x );
            var parser = new ProcessParser();
            // The same instance is set as both Process and Object before parsing.
            parser.Process =process;
            parser.Object = process;
            parser.XMLToObject(node);
        }
        /// <summary>
        /// 从xml字符串中解析出流程对象
        /// </summary>
        /// <param name="content"></param>
        /// <param name="process"></param>
        public static void XMLToProcess(string content, Process process)
        {
            XDocument doc = new XDocument(XDocument.Parse(content));
            XMLToProcess(doc,process);
        }
        public static XDocument InitXml()
        {
            // Only a prefixed namespace is declared, so definitions and process stay unqualified,
            // matching the Element("process") lookups.
            XDocument doc = new XDocument(XDocument.Parse(@"<definitions id=""definition"" xmlns:bpmndi=""http://www.omg.org/spec/BPMN/20100524/DI""><process></process></definitions>"));

            return doc;
        }
        public static void ProcessToXML(XDocument docment, Process process)
        {
            var proc = docment.Root.Element("process");
            var node = new XMLNodeImpl(proc);
            var parser = new ProcessParser();
            parser.Process = process;
            parser.Object = process;

            parser.ObjectToXML(node);
        }
        public static string ProcessToXML(string content, Process process)
        {
            var doc = XDocument.Parse(content);
            ProcessToXML(doc, process);
            // Returns the re-serialized document; the input string itself is unchanged.
            return doc.ToString();
        }
    }
}
