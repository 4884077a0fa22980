using System;
using System.IO;
using VALRELIO.Workflow.Process.Parsers.XML;

namespace VALRELIO.Workflow.Process.Tests
{
    /// <summary>
    /// Loads and saves process definitions the way the designer does.
    /// </summary>
    internal static class ProcessXml
    {
        public static string ReadData(string name)
        {
            // Data files are read from beside the test assembly, so they must be copied to the
            // output folder.
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name));
        }

        public static Process Load(string xml)
        {
            var process = new Process();
            Utils.XMLToProcess(xml, process);
            return process;
        }

        public static string Save(Process process)
        {
            var doc = Utils.InitXml();
            Utils.ProcessToXML(doc, process);
            // Tests compare this string directly, so any change in how the document is written
            // breaks them.
            return doc.ToString();
        }

        /// <summary>
        /// Loads the given process children, saves them and loads the saved document again.
        /// </summary>
        public static Process Reload(string processContent)
        {
            // The content is wrapped in a process with id "p". Load, save and load again means a
            // test sees only what survived a save.
            return Load(Save(Load("<definitions><process id=\"p\">" + processContent + "</process></definitions>")));
        }
    }
}
