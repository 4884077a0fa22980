/*
 * Checks that loading a process definition puts each parsed value on the right object.
 * ProcessXml.Load fills a new Process from XML text. One test reads the sample from the Data
 * folder beside the test binaries. It checks process attributes, rules, listeners and handlers,
 * then how flows link the nodes. The other test loads an inline document that has only a creator
 * and a modifier.
 */
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Events;
using VALRELIO.Workflow.Process.Gatewaies;
using VALRELIO.Workflow.Process.Handlers;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Tasks;
using Xunit;

namespace VALRELIO.Workflow.Process.Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadsTheSampleDocument()
        {
            // ReadData resolves Data/Leave.xml under AppContext.BaseDirectory, so the file must be
            // copied to the build output.
            Process process = ProcessXml.Load(ProcessXml.ReadData("Leave.xml"));

            Assert.Equal("leave", process.Code);
            Assert.Equal(1, process.Version);
            Assert.Equal("HR-LEAVE", process.ActivityCode);
            Assert.Equal("请假申请", process.Names.GetValue("zh-CN"));
            Property days = process.Properties[0];
            // Comparing the four fields as one array checks ID, type, kind and default value in a
            // single assertion.
            Assert.Equal(new[] { "days", "int", "input", "1" }, new[] { days.ID, days.Type, days.Kind, days.DefaultValue });
            Assert.True(days.Must);
            // StartRules items must be cast to StartRule to reach Topics.
            Assert.Equal("New leave request", ((StartRule)process.StartRules[0]).Topics.GetValue("en-US"));
            Assert.Equal("ByOrg('HR')", process.Orgs[0].Value);
            Assert.Equal("Boss", process.Urgers[0].Name);

            var approve = process.TryGetNodeByID<UserTask>("approve");
            var userRule = (UserRule)approve.UserRules[0];
            Assert.Equal("serial", userRule.ExecuteMode);
            Assert.Equal(1, userRule.ExecutorCount);
            Assert.Equal("Department", userRule.Executors[0].Parameters[0].ValueName);
            Assert.Equal("Approve", userRule.Operates[0].Action.Name);
            Assert.Equal(2, userRule.Calendar.LimitDay);
            var advanceRule = (AdvanceRule)approve.AdvanceRules[0];
            Assert.Equal("days > 0", advanceRule.AdvanceCondition.Value);
            Assert.Equal(">", advanceRule.AdvanceCondition.Items[0].Operator);
            Assert.Equal("Days must be positive", advanceRule.ErrorMessages.GetValue("en-US"));
            // Assert.Single fails unless the node has exactly one listener, and IsType demands the
            // exact type ScriptHandler.
            var handler = Assert.IsType<ScriptHandler>(Assert.Single(approve.Listeners).Handlers[0]);
            Assert.Equal("log('approved')", handler.Script.ScriptString);
            Assert.True(process.TryGetNodeByID<EndEvent>("end").TerminatProcess);

            // 连线与环节的关联
            var start = process.TryGetNodeByID<StartEvent>("start");
            var gateway = process.TryGetNodeByID<ExclusiveGateway>("gw");
            var hrApprove = process.TryGetNodeByID<UserTask>("hrApprove");
            var end = process.TryGetNodeByID<EndEvent>("end");
            // Assert.Same checks reference identity, so StartEvent must be the very node
            // registered as "start".
            Assert.Same(start, process.StartEvent);
            Assert.Equal(new Unit[] { approve }, start.OutputUnits);
            Assert.Equal(new Unit[] { gateway }, approve.OutputUnits);
            // Sequences are compared element by element, so the gateway's outputs must come out in
            // document order: hrApprove, then end.
            Assert.Equal(new Unit[] { hrApprove, end }, gateway.OutputUnits);
            Assert.Equal(new Unit[] { gateway, hrApprove }, end.InputUnits);
            SequenceFlow f3 = process.TryGetSequenceFlowByID("f3");
            Assert.Same(gateway, f3.Source);
            Assert.Same(hrApprove, f3.Target);
            Assert.Equal(1, f3.Priority);
            Assert.Equal("days > 5", f3.Condition.Value);
        }

        [Fact]
        public void LoadsCreatorAndModifier()
        {
            Process process = ProcessXml.Load(
                "<definitions><process id=\"p\"><creator name=\"Ann\" value=\"u1\"/><modifier name=\"Bob\" value=\"u2\"/></process></definitions>");

            // Joining name and value checks both fields in one assertion, e.g. "Ann" and "u1" give
            // "Ann=u1".
            Assert.Equal("Ann=u1", process.Creator.Name + "=" + process.Creator.Value);
            Assert.Equal("Bob=u2", process.Modifier.Name + "=" + process.Modifier.Value);
        }
    }
}
