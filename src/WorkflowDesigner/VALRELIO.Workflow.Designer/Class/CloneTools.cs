/*
 * Copies workflow designer objects (nodes, rules, handlers, conditions and executor lists) by
 * writing the source into an in-memory XML element and reading that element back into the target.
 * Most methods follow the same sequence: build a root ProcessParser bound to a process, ask it for
 * a parser that fits the target, call ObjectToXML with the source, switch the parser's Object to
 * the target, call Clear, call XMLToObject, then call Init on the root. The node variants turn off
 * IncludeNodes on container parsers, so child nodes are not carried through the XML. The last
 * three methods only write XML or only read it, and they swallow every exception.
 */
namespace VALRELIO.Workflow.Designer
{
    using VALRELIO.Workflow.Process;
    using VALRELIO.Workflow.Process.Rules;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;

    public static class CloneTools
    {
        /// <summary>
        /// Fills dest with the dictionary's values in enumeration order. Because dest is passed by
        /// ref, a null dest is replaced by a new collection the caller can see. An existing dest is
        /// cleared first, so no old items remain. A null src leaves dest empty.
        /// </summary>
        public static void CopyCollection<T1>(Dictionary<string, T1> src, ref ObservableCollection<T1> dest)
        {
            if (dest == null)
            {
                dest = new ObservableCollection<T1>();
            }
            else
            {
                dest.Clear();
            }
            if (src != null)
            {
                foreach (T1 local in src.Values)
                {
                    dest.Add(local);
                }
            }
        }

        /// <summary>
        /// Copies item references from srcLst into destLst in index order, after clearing destLst.
        /// Nothing happens when srcLst is null. Items are not cloned, so both lists end up holding
        /// the same objects.
        /// </summary>
        public static void CopyList<T>(List<T> srcLst, List<T> destLst)
        {
            if (srcLst != null)
            {
                if (destLst == null)
                {
                    destLst = new List<T>();
                }
                else
                {
                    destLst.Clear();
                }
                for (int i = 0; i < srcLst.Count; i++)
                {
                    T item = srcLst[i];
                    try
                    {
                        T local2 = item;
                        destLst.Add(local2);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to CloneBaseDate, which copies the condition's data into target by
        /// round-tripping it through XML.
        /// </summary>
        public static void CloneCondition(VALRELIO.Workflow.Process.Common.Condition src, VALRELIO.Workflow.Process.Common.Condition target, VALRELIO.Workflow.Process.Process process)
        {
            CloneBaseDate(src, target, process);
        }

        /// <summary>
        /// Copies the node's own data from src into target through XML, leaving out child nodes.
        /// Returns the XML text when bReturnXml is true; otherwise it returns null and records the
        /// source and clone in CurrentWinInfo.
        /// </summary>
        public static string CloneNode(VALRELIO.Workflow.Process.Node src, VALRELIO.Workflow.Process.Node target, bool bReturnXml = false, bool cloneOwner = false)
        {
            // Container is assigned directly by reference, not carried through the XML.
            target.Container = src.Container;
            VALRELIO.Workflow.Process.Parsers.ProcessParser root = new VALRELIO.Workflow.Process.Parsers.ProcessParser();
            VALRELIO.Workflow.Process.Process parsedProcess;
            // The parsers use src's process as context and fall back to target's process when src
            // has none.
            if (src.Process == null)
            {
                parsedProcess = target.Process;
            }
            else
            {
                parsedProcess = src.Process;
            }
            root.Process = parsedProcess;
            root.Object = parsedProcess;
            VALRELIO.Workflow.Process.Parsers.IParser parser = root.CreateParser(target);
            // Turning IncludeNodes off keeps the XML limited to the node itself. For a Process,
            // the branch further down adds the child nodes back by reference.
            if (parser is VALRELIO.Workflow.Process.Parsers.INodeContainerParser)
            {
                ((VALRELIO.Workflow.Process.Parsers.INodeContainerParser)parser).IncludeNodes = false;
            }
            parser.Process = parsedProcess;
            parser.Factory = root;
            System.Xml.Linq.XDocument document = new System.Xml.Linq.XDocument();
            // The element name comes from the root parser's mapping for target's type, so the
            // element matches what the parser expects when it reads the XML back.
            System.Xml.Linq.XElement node = new System.Xml.Linq.XElement(root.GetElementName(target));
            document.Add(node);
            VALRELIO.Workflow.Process.Parsers.IXMLNode xNode = new VALRELIO.Workflow.Process.Parsers.XML.XMLNodeImpl(node);
            parser.Object = src;
            parser.ObjectToXML(xNode);
            // The same parser then reads the element it just wrote, this time into target.
            parser.Object = target;
            parser.Clear();
            parser.XMLToObject(xNode);
            root.Init();
            if (src is VALRELIO.Workflow.Process.Process)
            {
                VALRELIO.Workflow.Process.Process process2 = (VALRELIO.Workflow.Process.Process) src;
                VALRELIO.Workflow.Process.Process process3 = (VALRELIO.Workflow.Process.Process) target;
                // Child nodes are copied only when the cloned process has none yet. Each entry is
                // added under the same key and points to the same node object, so the two
                // processes share node instances. For example, a source with keys "A" and "B"
                // gives a target with "A" and "B" referring to the same two nodes. If target
                // already has any node, nothing is added.
                if (process3.Nodes.Count == 0)
                {
                    foreach (KeyValuePair<string, VALRELIO.Workflow.Process.Node> pair in process2.Nodes)
                    {
                        process3.Nodes.Add(pair.Key, pair.Value);
                    }
                }
            }
            // CloneOwnerTo runs after the XML copy, and only when the caller asks for it.
            if (cloneOwner)
            {
                src.CloneOwnerTo(target);
            }
            // When the XML is returned, CurrentWinInfo is left unchanged.
            if (bReturnXml)
            {
                return document.ToString();
            }
            CurrentWinInfo.SrcNode = src;
            CurrentWinInfo.CloneNode = target;
            return null;
        }

        /// <summary>
        /// Private wrapper that copies a rule handler's data through CloneBaseDate.
        /// </summary>
        private static void CloneRuleHandler(VALRELIO.Workflow.Process.Handlers.RuleHandler src, VALRELIO.Workflow.Process.Handlers.RuleHandler target, VALRELIO.Workflow.Process.Process process)
        {
            CloneBaseDate(src, target, process);
        }

        /// <summary>
        /// General copy for any object the root ProcessParser can create a parser for, with the
        /// given process as context. Unlike CloneNode, it does not touch IncludeNodes, does not
        /// copy Container and returns nothing.
        /// </summary>
        public static void CloneBaseDate(object src, object target, VALRELIO.Workflow.Process.Process process)
        {
            VALRELIO.Workflow.Process.Parsers.ProcessParser root = new VALRELIO.Workflow.Process.Parsers.ProcessParser();
            root.Process = process;
            root.Object = process;
            VALRELIO.Workflow.Process.Parsers.IParser parser = root.CreateParser(target);
            parser.Process = process;
            parser.Factory = root;
            System.Xml.Linq.XDocument document = new System.Xml.Linq.XDocument();
            System.Xml.Linq.XElement node = new System.Xml.Linq.XElement(root.GetElementName(target));
            document.Add(node);
            VALRELIO.Workflow.Process.Parsers.IXMLNode xNode = new VALRELIO.Workflow.Process.Parsers.XML.XMLNodeImpl(node);
            parser.Object = src;
            parser.ObjectToXML(xNode);
            parser.Object = target;
            parser.Clear();
            parser.XMLToObject(xNode);
            root.Init();
        }

        /// <summary>
        /// Delegates to CloneBaseDate for handlers.
        /// </summary>
        public static void CloneHandler(VALRELIO.Workflow.Common.Actions.IHandler src, VALRELIO.Workflow.Common.Actions.IHandler target, VALRELIO.Workflow.Process.Process process)
        {
            CloneBaseDate(src, target, process);
        }

        /// <summary>
        /// Delegates to CloneBaseDate for rules.
        /// </summary>
        public static void CloneRule(VALRELIO.Workflow.Process.Rules.Rule src, VALRELIO.Workflow.Process.Rules.Rule target, VALRELIO.Workflow.Process.Process process)
        {
            CloneBaseDate(src, target, process);
        }

        /// <summary>
        /// Uses an ExecutorListParser directly, acting as its own factory instead of being created
        /// by a ProcessParser. It writes src into an element named "namedValues" and reads that
        /// element into target. Unlike the other copy methods, it does not call Clear before
        /// XMLToObject.
        /// </summary>
        public static void CloneExecutors(List<VALRELIO.Workflow.Process.Common.Executor> src, List<VALRELIO.Workflow.Process.Common.Executor> target, VALRELIO.Workflow.Process.Process process)
        {
            VALRELIO.Workflow.Process.Parsers.Common.ExecutorListParser parser = new VALRELIO.Workflow.Process.Parsers.Common.ExecutorListParser();
            parser.Process = process;
            parser.Object = src;
            parser.Factory = parser;
            System.Xml.Linq.XDocument node = new System.Xml.Linq.XDocument();
            System.Xml.Linq.XElement element2 = new System.Xml.Linq.XElement("namedValues");
            node.Add(element2);
            VALRELIO.Workflow.Process.Parsers.IXMLNode xNode = new VALRELIO.Workflow.Process.Parsers.XML.XMLNodeImpl(element2);
            parser.Object = src;
            parser.ObjectToXML(xNode);
            parser.Object = target;
            parser.XMLToObject(xNode);
            parser.Init();
        }

        /// <summary>
        /// Writes obj as XML in the context of the process held by AppStatic.FlowChartObject and
        /// returns the text. If any step throws, it returns null instead.
        /// </summary>
        public static string GetObjectToXml(object obj)
        {
            try
            {
                VALRELIO.Workflow.Process.Parsers.ProcessParser root = new VALRELIO.Workflow.Process.Parsers.ProcessParser();
                root.Process = AppStatic.FlowChartObject.process;
                root.Object = AppStatic.FlowChartObject.process;
                VALRELIO.Workflow.Process.Parsers.IParser parser = root.CreateParser(obj);
                parser.Process = AppStatic.FlowChartObject.process;
                parser.Factory = root;
                System.Xml.Linq.XDocument node = new System.Xml.Linq.XDocument();
                System.Xml.Linq.XElement element = new System.Xml.Linq.XElement(root.GetElementName(obj));
                node.Add(element);
                // The object is only written here; nothing is read back, so no target is involved.
                VALRELIO.Workflow.Process.Parsers.IXMLNode q = new VALRELIO.Workflow.Process.Parsers.XML.XMLNodeImpl(element);
                parser.Object = obj;
                parser.ObjectToXML(q);
                return node.ToString();
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Performs the write half of CloneNode, excluding child nodes, with src's own process as
        /// context. It returns null if any step throws, such as when src is null.
        /// </summary>
        public static string TryProcessObjectToXML(VALRELIO.Workflow.Process.Node src)
        {
            try
            {
                VALRELIO.Workflow.Process.Parsers.ProcessParser root = new VALRELIO.Workflow.Process.Parsers.ProcessParser();
                VALRELIO.Workflow.Process.Process process = src.Process;
                root.Process = process;
                root.Object = process;
                VALRELIO.Workflow.Process.Parsers.IParser parser = root.CreateParser(src);
                if (parser is VALRELIO.Workflow.Process.Parsers.INodeContainerParser)
                {
                    ((VALRELIO.Workflow.Process.Parsers.INodeContainerParser)parser).IncludeNodes = false;
                }
                parser.Process = process;
                parser.Factory = root;
                System.Xml.Linq.XDocument node = new System.Xml.Linq.XDocument();
                System.Xml.Linq.XElement element = new System.Xml.Linq.XElement(root.GetElementName(src));
                node.Add(element);
                VALRELIO.Workflow.Process.Parsers.IXMLNode xNode = new VALRELIO.Workflow.Process.Parsers.XML.XMLNodeImpl(element);
                parser.Object = src;
                parser.ObjectToXML(xNode);
                return node.ToString();
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Reads XML text, such as the output of TryProcessObjectToXML, into target's own data,
        /// without child nodes. A null or empty string does nothing. Parse and read errors are
        /// swallowed, so target may be left partly updated.
        /// </summary>
        public static void TryProcessXMLToObject(string strXmlDoc, VALRELIO.Workflow.Process.Node target)
        {
            try
            {
                if (strXmlDoc != null && strXmlDoc != "")
                {
                    VALRELIO.Workflow.Process.Parsers.ProcessParser root = new VALRELIO.Workflow.Process.Parsers.ProcessParser();
                    VALRELIO.Workflow.Process.Process process = target.Process;
                    root.Process = process;
                    root.Object = process;
                    VALRELIO.Workflow.Process.Parsers.IParser parser = root.CreateParser(target);
                    if (parser is VALRELIO.Workflow.Process.Parsers.INodeContainerParser)
                    {
                        ((VALRELIO.Workflow.Process.Parsers.INodeContainerParser)parser).IncludeNodes = false;
                    }
                    parser.Process = process;
                    parser.Factory = root;
                    // The parsed document is copied into a new XDocument, and its root element is
                    // handed to the parser. The text's root must therefore be the element for the
                    // node itself.
                    System.Xml.Linq.XDocument md = new System.Xml.Linq.XDocument(System.Xml.Linq.XDocument.Parse(strXmlDoc, System.Xml.Linq.LoadOptions.None));
                    VALRELIO.Workflow.Process.Parsers.IXMLNode xNode = new VALRELIO.Workflow.Process.Parsers.XML.XMLNodeImpl(md.Root);
                    parser.Object = target;
                    parser.Clear();
                    parser.XMLToObject(xNode);
                    root.Init();
                }
            }
            catch
            {
            }
        }
    }
}
