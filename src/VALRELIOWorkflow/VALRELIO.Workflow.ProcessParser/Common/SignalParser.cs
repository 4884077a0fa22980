/*
 * Parses a signal, a named value that holds a list of parameters. It replaces the default child
 * walk: a child tagged parameter goes to the parser registered as signalParameter, and any other
 * child goes to the parser named by its tag. Each child is then run through DoParseChildNode.
 * Parsed SignalParameter objects are appended to Signal.Parameters, and serialization writes that
 * list after the base content.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers.Common
{
    public class SignalParser : NamedValueParser
    {
        #region Public Methods

        protected override object DoCreateObject()
        {
            return new Signal();
        }

        protected override void DoParseChildren(params string[] names)
        {
            List<IXMLNode> list = _content.GetChildren();

            // The names argument is not used; every child of the element is visited in document
            // order.
            for (int i = 0, isize = list.Count; i < isize; i++)
            {
                IXMLNode node = list[i];
                IParser parser = null;
                if (node.GetName().Equals("parameter"))
                {
                    parser = Factory.CreateParser("signalParameter");
                }
                else
                {
                    parser = Factory.CreateParser(node.GetName());
                }
                DoParseChildNode(node, parser);
            }
        }

        protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
        {
            // Parameters are matched on the parsed object's type, so anything that is not a
            // SignalParameter goes to the base handling.
            if (parser.Object is SignalParameter)
            {
                this.Signal.Parameters.Add((SignalParameter)parser.Object);
            }
            else
            {
                base.DoAfterParseChildNode(node, parser);
            }
        }

        protected override void DoSerialize()
        {
            base.DoSerialize();
            DoSerializeList<SignalParameter>(Signal.Parameters, "", false);
        }
        #endregion

        #region Properties
        public Signal Signal
        {
            get { return (Signal)Object; }
        }
        #endregion
    }
}
