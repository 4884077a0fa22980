/*
 * Plain holders for designer list data. ComboBoxData pairs a display name with a stored value, as
 * in the option lists of TabRuleTip. KeyValue adds a checked flag that raises PropertyChanged so
 * bound views refresh. Language holds a code, name and image.
 */
using System.Windows;
using System.ComponentModel;

namespace VALRELIO.Workflow.Designer
{
    #region 数据类型

    public class ComboBoxData
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    #endregion

    #region 列表类型

    public class KeyValue : INotifyPropertyChanged
    {
        private bool _isChecked;
        /// <summary>
        /// The change notification is raised on every set, even when the value stays the same.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }

        public string Name { get; set; }
        public string Value { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    #endregion

    public class Language
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
    }
}
