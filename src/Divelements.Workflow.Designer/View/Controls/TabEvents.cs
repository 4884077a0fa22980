/*
 * Row models for TabEvents' listener grid. ListenerTemp wraps a Listener and raises
 * PropertyChanged for IsDisplayBtnDetail, so the bound detail button updates. HandlerTemp pairs a
 * display name with a handler instance for the handler combo box.
 */
using System.ComponentModel;
using VALRELIO.Workflow.Common.Actions;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 监听器具体事件处理类实体
    /// </summary>
    public class ListenerTemp : INotifyPropertyChanged
    {
        private bool _isDisplayBtnDetail;

        public VALRELIO.Workflow.Process.Listener Listener { get; set; }


        /// <summary>
        /// 是否显示参数设置
        /// </summary>
        public bool IsDisplayBtnDetail
        {
            get { return _isDisplayBtnDetail; }
            set { _isDisplayBtnDetail = value; NotifyPropertyChanged("IsDisplayBtnDetail"); }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// 处理操作类
    /// </summary>
    public class HandlerTemp
    {
        public string Name { get; set; }
        public IHandler Handler { get; set; }
    }

}
