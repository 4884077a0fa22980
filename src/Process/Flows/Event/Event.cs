/*
 * Common base for event nodes. It adds nothing to Unit, and its constructor only calls the base
 * one.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Common.Actions;

using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;


namespace VALRELIO.Workflow.Process.Events
{
    /// <summary>
    /// Event事件，node节点
    /// 比如start事件（流程启动后产生，基本需要连接一个连线）、end事件（流程结束前产生，基本需要连接一个连线）等
    /// </summary>
    public class EventUnit : Unit
    {
        public EventUnit() : base()
        { 
        }
    }
}
