
/*
 * Handler task that adds nothing to HandlerTask.
 */
namespace VALRELIO.Workflow.Process.Tasks
{
    /// <summary>
    /// ICU任务
    /// </summary>
    public class ICUTask : HandlerTask
    {
        public ICUTask()
        {
        }

    }
}
