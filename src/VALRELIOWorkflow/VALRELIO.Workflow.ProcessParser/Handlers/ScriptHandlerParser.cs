/*
 * Parses a script handler whose script settings sit on the handler's own element rather than in a
 * child. In both directions it creates a parser for the Script object through the factory, points
 * that parser at the handler's existing Script, and runs it over this same XML content.
 */
using System;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers.Handlers
{
    public class ScriptHandlerParser : HandlerParser
    {
        #region  Public Method
        protected override object DoCreateObject()
        {
            return new ScriptHandler();
        }

        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            // Assigning Object after creation makes the nested parser work on the handler's own
            // Script instance.
            IParser parser = Factory.CreateParser(ScriptHandler.Script);
            parser.Object = ScriptHandler.Script;
            parser.XMLToObject(_content);
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();
            IParser parser = Factory.CreateParser(ScriptHandler.Script);
            parser.Object = ScriptHandler.Script;
            parser.ObjectToXML(_content);
        }
        /// <summary>
        /// Clear empties the script's Properties list on top of the base reset.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            ScriptHandler.Script.Properties.Clear();
        }
        #endregion

        #region  Properties
        public ScriptHandler ScriptHandler
        {
            get
            {
                return (ScriptHandler)Object;
            }
        }
        #endregion
    }
}
