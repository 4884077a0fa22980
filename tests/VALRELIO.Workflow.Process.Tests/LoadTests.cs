using VALRELIO.Workflow.Process.Parsers.XML;
using VALRELIO.Workflow.Process.Tasks;
using Xunit;

namespace VALRELIO.Workflow.Process.Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadsAUnitFromXml()
        {
            var process = new Process();
            Utils.XMLToProcess(
                "<definitions><process id=\"p\"><userTask id=\"approve\"><name lang=\"en-US\" value=\"Approve\"/></userTask></process></definitions>",
                process);

            var task = process.TryGetNodeByID<UserTask>("approve");
            Assert.NotNull(task);
            Assert.Equal("Approve", task.Names.GetValue("en-US"));
            Assert.Same(process, task.Container);
        }
    }
}
