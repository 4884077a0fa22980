/*
 * Holds one tree node's alias, name, type and returned value as a bindable object. Each setter
 * stores the new value and then calls NotifyPropertyChanged with that property's name, so bound
 * views refresh.
 */
using System.ComponentModel;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 树型结构返回客户端的参数类
    /// </summary>
    public class TreeNodeParam : INotifyPropertyChanged 
    {
        private string _aliasName;
        /// <summary>
        /// 节点名称
        /// </summary>
        public string AliasName 
        {
            get { return _aliasName; }
            set
            {
                // The event is raised on every assignment, even when the new value equals the old
                // one, because no comparison is made.
                _aliasName = value;
                NotifyPropertyChanged("AliasName");
            }
        }
        private string _name;
        /// <summary>
        /// 节点名称的索引值
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private string _type;
        /// <summary>
        /// 节点类型
        /// </summary>
        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;
                NotifyPropertyChanged("Type");
            }
        }

        private string _valueData;
        /// <summary>
        ///  返回的值
        /// </summary>
        public  string ValueData
        {
            get { return _valueData; }
            set
            {
                _valueData = value;
                NotifyPropertyChanged("ValueData");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached. The name passed in
        /// must match a property name exactly, as the setters' literals do, or bindings on that
        /// property will not refresh.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
