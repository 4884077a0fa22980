/*
 * Builds a ProcessNodeContainer from XML and writes it back, routing parsed children by type into
 * the container's start event, start rules and notice rules before falling back to
 * NodeContainerParser handling. Serialization emits start rules, notice rules and the UI (only
 * when enabled) ahead of the base content, and Clear also empties both rule lists.
 */
using System;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Parsers.Events;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Parsers.Rules;
namespace VALRELIO.Workflow.Process.Parsers
{
	public class ProcessNodeContainerParser : NodeContainerParser
	{
		protected override object DoCreateObject()
		{
			return new ProcessNodeContainer();
		}

		public ProcessNodeContainer ProcessNodeContainer
		{
			get { return (ProcessNodeContainer) Object; }
		}

		protected override void DoBeforeParseChildNode(IXMLNode node, IParser parser)
		{
			if (node.GetName().Equals("ui"))
			{
				// The ui child fills the container's existing UI object in place rather than a
				// freshly created one.
				parser.Object = ProcessNodeContainer.UI;
				return;
			}
			base.DoBeforeParseChildNode(node, parser);
		}

		protected override void DoAfterParseChildNode(IXMLNode node, IParser parser)
		{
			object value = parser.Object;
			if (value is StartEvent)
			{
			    ProcessNodeContainer.StartEvent = (StartEvent)value;
			    base.DoAfterParseChildNode(node, parser);
			    return;
			}
			else if (value is StartRule)
			{
				// Rules are added and return early, so base handling never sees them.
				ProcessNodeContainer.AddStartRule((StartRule) value);
				return;
			}
			else if(value is NoticeRule)
			{
				ProcessNodeContainer.AddNoticeRule((NoticeRule)value);
				return;
			}
			base.DoAfterParseChildNode(node, parser);
		}

		protected override void DoSerialize()
		{
			DoSerializeList<Rule>(ProcessNodeContainer.StartRules, "", true);
			DoSerializeList<Rule>(ProcessNodeContainer.NoticeRules, "", true);
			if (ProcessNodeContainer.UI.Enabled)
			{
				DoSerializeObject(ProcessNodeContainer.UI, "");
			}
			base.DoSerialize();
		}

		public override void Clear()
		{
			base.Clear();
			ProcessNodeContainer.StartRules.Clear();
			ProcessNodeContainer.NoticeRules.Clear();
		}
	}
}
