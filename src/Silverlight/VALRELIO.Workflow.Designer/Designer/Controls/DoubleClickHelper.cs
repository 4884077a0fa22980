/*
 * Tells single clicks from double clicks on a FrameworkElement by counting calls within a 300 ms
 * window. Each call to SendMessage starts the timer if it is idle. It tags the element with 1, or
 * with 2 when it is the same element as the previous call in that window. When the timer ticks, it
 * stops, raises OnDoubleClick if the last element carries tag 2, and clears the remembered
 * element.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace VALRELIO.Workflow.Designer
{
    public class DoubleClickHelper
    {
        private DispatcherTimer timer;
        private FrameworkElement currentFrameworkElement;

        /// <summary> 
        /// 双击事件 
        /// </summary> 
        public event EventHandler<DoubleClickEventArgs> OnDoubleClick;

        public DoubleClickHelper()
        {
            if (timer == null)
            {
                timer = new DispatcherTimer();
                // Both clicks of a double click must fall within 300 ms of the first click.
                timer.Interval = TimeSpan.FromMilliseconds(300);
                timer.Tick += new EventHandler(timer_Tick);
            }
        }

        /// <summary> 
        /// 当前操作发送消息,判断是单击还是双击 
        /// </summary> 
        /// <param name="fe"></param> 
        public void SendMessage(FrameworkElement fe)
        { 
            if (fe == null)
            { 
                return; 
            } 
            // A running timer is not restarted, so a second click does not extend the window.
            if (!timer.IsEnabled)
            { 
                timer.Start(); 
            } 
            // After a tick clears currentFrameworkElement, the next click always counts as a first
            // click.
            if (!fe.Equals(currentFrameworkElement))
            { 
                //第一次点击 
                fe.Tag = 1; 
            } 
            else
            { 
                //第二次点击 
                fe.Tag = 2; 
            } 
            currentFrameworkElement = fe; 
        } 

        /// <summary> 
        /// 定时器 
        /// </summary> 
        /// <param name="sender"></param> 
        /// <param name="e"></param> 
        void timer_Tick(object sender, EventArgs e)
        { 
            if (timer.IsEnabled) 
            { 
                timer.Stop(); 
            } 
            // A third click on the same element inside the window still leaves tag 2, so it still
            // counts as one double click.
            if ((int)(currentFrameworkElement.Tag) == 2) 
            { 
                // The event is raised with a null sender; the element is passed in the event
                // arguments.
                this.OnDoubleClick(null, new DoubleClickEventArgs(currentFrameworkElement)); 
            } 
            //重置当前操作 
            currentFrameworkElement = null;
        }
    }

    /// <summary> 
    /// 双击事件参数 
    /// </summary> 
    public class DoubleClickEventArgs : EventArgs
    {
        private FrameworkElement currentFrameworkElement;
        public FrameworkElement CurrentFrameworkElement
        {
            get
            {
                return currentFrameworkElement;
            }
            set
            {
                currentFrameworkElement = value;
            }
        }
        public DoubleClickEventArgs(FrameworkElement fe)
            : base()
        {
            this.currentFrameworkElement = fe;
        }

    }
}
