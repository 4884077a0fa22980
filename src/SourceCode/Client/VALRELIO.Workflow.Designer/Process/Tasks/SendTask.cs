
/*
 * HandlerTask subclass adding nothing but an empty constructor.
 */
namespace VALRELIO.Workflow.Process.Tasks
{
    public class SendTask : HandlerTask
    {
        
        public SendTask()
        {
        }
    }
}
