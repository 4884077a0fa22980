/*
 * Checks that process definitions survive a save-and-load cycle through the XML parsers. Sample
 * documents are loaded, saved to a string and loaded again, then compared both as text and through
 * the parsed object graph. The fact and theory tests feed small fragments through
 * ProcessXml.Reload and check that element kinds, handlers and values come back with the expected
 * types and contents.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using VALRELIO.Workflow.Process.Activities;
using VALRELIO.Workflow.Process.Gatewaies;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Parsers.XML;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Tasks;
using Xunit;

namespace VALRELIO.Workflow.Process.Tests
{
    public class RoundTripTests
    {
        [Fact]
        public void SavesTheSampleDocumentAndLoadsItBackTheSame()
        {
            Process first = ProcessXml.Load(ProcessXml.ReadData("Leave.xml"));
            string saved = ProcessXml.Save(first);
            Process second = ProcessXml.Load(saved);

            // The second save is compared with the first, not with the sample file, so this checks
            // that the saved form is stable: saving a reloaded process gives the same text again,
            // even if the sample's own formatting differs.
            Assert.Equal(saved, ProcessXml.Save(second));
            // Each node is reduced to its code plus its runtime type name, in enumeration order,
            // so a lost node and a node that comes back as a different class both make the
            // sequences differ.
            Assert.Equal(first.Nodes.Values.Select(n => n.Code + ":" + n.GetType().Name), second.Nodes.Values.Select(n => n.Code + ":" + n.GetType().Name));
            Assert.Equal(first.GetSelfTransitions().Select(t => t.SourceID + ">" + t.TargetID), second.GetSelfTransitions().Select(t => t.SourceID + ">" + t.TargetID));
            Assert.Equal(first.Orgs.Select(o => o.Value), second.Orgs.Select(o => o.Value));
            Assert.Equal(first.Urgers.Select(u => u.Name + "=" + u.Value), second.Urgers.Select(u => u.Name + "=" + u.Value));
        }

        [Fact]
        public void SavingIntoAnXmlStringReturnsTheSavedDocument()
        {
            Process process = ProcessXml.Load(ProcessXml.ReadData("Leave.xml"));

            // Utils.ProcessToXML, given the XML from Utils.InitXml(), must produce exactly the
            // string ProcessXml.Save gives, which keeps the two saving routes in step.
            Assert.Equal(ProcessXml.Save(process), Utils.ProcessToXML(Utils.InitXml().ToString(), process));
        }

        /// <summary>
        /// Data/All.xml holds every element kind the parser factory knows, written the way the parsers save it.
        /// </summary>
        [Fact]
        public void EveryElementKindSavesAsItWasReadAndLoadsBackTheSame()
        {
            string xml = ProcessXml.ReadData("All.xml");
            Process process = ProcessXml.Load(xml);
            string saved = ProcessXml.Save(process);

            // Parsing and re-serialising the source through XDocument normalises its layout, so
            // this asserts that the saver writes what was read, apart from whitespace.
            Assert.Equal(XDocument.Parse(xml).ToString(), saved);
            Assert.Equal(saved, ProcessXml.Save(ProcessXml.Load(saved)));
            Assert.Equal("Tout", process.Names.GetValue("fr-FR"));
            Assert.IsType<MessageTask>(process.TryGetUnitByID("message"));
            // Assert.Same requires the gateway's TrueUnit to be the very instance the id lookup
            // returns, not an equal copy.
            Assert.Same(process.TryGetUnitByID("user"), process.TryGetNodeByID<ConditionGateway>("cgw").TrueUnit);
            Assert.Same(process.TryGetUnitByID("e2"), process.TryGetSequenceFlowByID("sf").Target);
        }

        /// <summary>
        /// In the last row a script handler precedes the service handler, so it only passes if the
        /// service handler is still the final entry after reloading.
        /// </summary>
        [Theory]
        [InlineData("<approvalRuleHandler/>", typeof(ApprovalRuleHandler))]
        [InlineData("<voteRuleHandler/>", typeof(VoteRuleHandler))]
        [InlineData("<tipsRuleHandler/>", typeof(TipsRuleHandler))]
        [InlineData("<ccRuleHandler><ccRule name=\"cc\"/></ccRuleHandler>", typeof(CCRuleHandler))]
        [InlineData("<triggerActionHandler action=\"go\"><namedValue name=\"n\" value=\"v\"/></triggerActionHandler>", typeof(TriggerActionHandler))]
        [InlineData("<scriptHandler script=\"a()\"/><serviceHandler service=\"S\" method=\"m\"/>", typeof(ServiceHandler))]
        public void ListenerHandlersKeepTheirKind(string handlers, Type kind)
        {
            Process process = ProcessXml.Reload("<listener action=\"start\" when=\"after\">" + handlers + "</listener>");

            // Last() is used rather than index 0 so that the two-handler row is checked on its
            // final entry.
            Assert.IsType(kind, process.Listeners[0].Handlers.Last());
        }

        [Theory]
        [InlineData("handlerTask", typeof(HandlerTask))]
        [InlineData("icuTask", typeof(ICUTask))]
        [InlineData("messageTask", typeof(MessageTask))]
        [InlineData("businessRuleTask", typeof(BusinessRuleTask))]
        public void HandlerTasksKeepTheirKindAndHandler(string element, Type kind)
        {
            Process process = ProcessXml.Reload(string.Format("<{0} id=\"t\"><scriptHandler script=\"run()\"/></{0}>", element));

            // Looking the node up as the HandlerTask base type finds every derived kind, and
            // IsType then checks the exact type.
            var task = process.TryGetNodeByID<HandlerTask>("t");
            Assert.IsType(kind, task);
            // Assert.IsType returns the cast handler, so Script is read only once the handler is
            // known to be a ScriptHandler.
            Assert.Equal("run()", Assert.IsType<ScriptHandler>(task.Handler).Script.ScriptString);
        }

        [Fact]
        public void KeepsAZeroFinishRate()
        {
            Process process = ProcessXml.Reload("<userTask id=\"t\"><userRule name=\"r\" finishRate=\"0\"/></userTask>");

            Assert.Equal(0, ((UserRule)process.TryGetNodeByID<UserTask>("t").UserRules[0]).FinishRage);
        }

        [Fact]
        public void SubProcessKeepsItsPropertiesAttributesSubscribersAndTriggers()
        {
            Process process = ProcessXml.Reload(
                "<subProcess id=\"s\"><property id=\"q\" name=\"q\"/><attribute id=\"a\" name=\"a\"/><subscriber ref=\"r\"/><trigger action=\"t\"/></subProcess>");

            var subProcess = process.TryGetNodeByID<SubProcess>("s");
            // Assert.Single fails unless exactly one entry exists, so a duplicated or dropped
            // child also fails the test.
            Assert.Equal("q", Assert.Single(subProcess.Properties).ID);
            Assert.Equal("a", Assert.Single(subProcess.Attributes).ID);
            Assert.Equal("r", Assert.Single(subProcess.Subscribers).Ref);
            Assert.Equal("t", Assert.Single(subProcess.Triggers).Action);
        }
    }
}
