/*
 * Creates a TipsHandler. Rule children, serialization and Clear come from TipsRuleHandlerParser
 * and, through it, from RuleHandlerParser.
 */
using System;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers.Handlers
{
    #region TipsHandler Parser
    public class TipsHandlerParser : TipsRuleHandlerParser
    {
        #region Override Methods

        protected override object DoCreateObject()
        {
            return new TipsHandler();
        }
        #endregion

        #region Properties
        public TipsHandler TipsHandler
        {
            get { return (TipsHandler)Object; }
        } 
        #endregion
    } 
    #endregion
}
