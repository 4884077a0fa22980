using System.Windows;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// Values of the trigger mode attribute. Only the string forms are defined here, not the
    /// numbers 0 to 2.
    /// </summary>
    public class TriggerMode
    {
        //（4）mode属性：触发事件的方式。有三种：external、timer、subscriber
        /// <summary>
        /// 0或者external：应用系统触发；
        /// </summary>
        public const string External = "external";
        /// <summary>
        /// 1或者timer:定时器触发
        /// </summary>
        public const string Timer = "timer";
        /// <summary>
        /// 2或者subscriber:事件订阅器触发。
        /// </summary>
        public const string Subscriber = "subscriber"; 
    }
}
