/*
 * Wraps a SimpleEntity with a bindable IsChecked flag so a checkbox list can track selection; only
 * IsChecked raises change notifications, EntityModel does not.
 */
using System;
using System.Windows;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using System.ComponentModel;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    ///根据复选按钮选实体表
    /// </summary>
    public class TempSimpleEntity:INotifyPropertyChanged
    {
        /// <summary>
        /// 数据实体
        /// </summary>
        public SimpleEntity EntityModel { get; set; }
        //是否选中
        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                _isChecked =value;
                NotifyPropertyChanged("IsChecked");
            }
        }
        //实现INotifyPropertyChanged里面定义的事件以及事件处理函数  
        /// <summary>  
        /// 实现了INotifyPropertyChanged接口  
        /// </summary>  
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            // Skips raising the event when no handler is attached.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }  
    }
}
