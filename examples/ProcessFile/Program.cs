/*
 * Console tool that loads a process definition from the XML file named in the first argument and
 * prints the process, its units and its transitions. It then runs system-level validation, prints
 * the outcome, serializes the process back to XML, and either writes it to the second argument or
 * prints it. The exit code is 1 only for a missing argument or a failed load, and 0 otherwise,
 * even when validation reports problems.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Parsers.XML;
using VALRELIO.Workflow.Process.Validators;

namespace ProcessFile
{
    /// <summary>
    /// 读取、校验并保存流程定义文件，调用方式与设计器相同
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The input path is required; the output path is optional and is checked again when
            // saving.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ProcessFile <process.xml> [<saved.xml>]");
                return 1;
            }

            // 设计器按浏览器语言显示名称；控制台没有语言时用 en-US
            if (CultureInfo.CurrentUICulture.Name == "")
            {
                CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            }

            // The process starts empty and is filled in place by XMLToProcess.
            Process process = new Process();
            try
            {
                // Any exception is caught below, including a missing or unreadable file from
                // File.ReadAllText, and the partly filled process is dropped.
                Utils.XMLToProcess(File.ReadAllText(args[0]), process);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("cannot load " + args[0] + ": " + ex.Message);
                return 1;
            }

            Console.WriteLine("process " + process.Code + " " + process.Name);
            foreach (Unit unit in process.GetSelfUnits())
            {
                // One line per unit, in the form "unit <code> <runtime type name> <name>". The
                // runtime type shows which unit subclass the parser created.
                Console.WriteLine("unit " + unit.Code + " " + unit.GetType().Name + " " + unit.Name);
            }
            foreach (Transition flow in process.GetSelfTransitions())
            {
                // SourceID and TargetID are printed as raw IDs, not as names.
                Console.WriteLine("flow " + flow.Code + " " + flow.SourceID + " -> " + flow.TargetID);
            }

            ProcessValidationResults results = ProcessValidation.Validate(process, ProcessValidationType.System);
            // A null result set is reported apart from an invalid one, so "validation failed"
            // means no results came back at all.
            if (results == null)
            {
                Console.WriteLine("validation failed");
            }
            else if (results.IsValid)
            {
                Console.WriteLine("valid");
            }
            else
            {
                foreach (var result in results.Results)
                {
                    // Caption is the display path of the failing object, so each line reads
                    // "invalid <path>: <message>".
                    Console.WriteLine("invalid " + result.ValidationUri.Caption + ": " + result.Message);
                }
            }

            // Serialization runs whatever the validation outcome, so an invalid process is still
            // saved or printed.
            XDocument doc = Utils.InitXml();
            Utils.ProcessToXML(doc, process);
            if (args.Length > 1)
            {
                // File.WriteAllText overwrites an existing file at that path.
                File.WriteAllText(args[1], doc.ToString());
                Console.WriteLine("saved " + args[1]);
            }
            else
            {
                Console.WriteLine(doc.ToString());
            }
            // A process with validation errors still returns 0.
            return 0;
        }
    }
}
