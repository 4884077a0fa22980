/*
 * Holds the selection state of an organization node on top of the inherited OrgResult data, in a
 * form a view can bind to. Six properties raise PropertyChanged through NotifyPropertyChanged when
 * set, so bound controls refresh: IsDisplayPerson, isPerson, IsDisplayAllPerson, isAllPerson,
 * IsDisplayRange and RangeName. BigType, RangeType, RangeTypeRepalceExpress and RangeValue are
 * plain storage, which bindings see only when they read the object again.
 */
using System.Windows;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject;
using System.ComponentModel;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public class OrgNodeInfoSelect :OrgResult,INotifyPropertyChanged
    {
        /// <summary>
        /// Fields behind notifying properties must be changed through the property, because
        /// assigning the field directly raises no change event.
        /// </summary>
        private string _bigType;
        private bool _isPerson;
        private string _isDisplayPerson;
        private string _isDisplayAllPerson;
        private bool _isAllPerson;
        private string _isDisplayRange;
        private string _rangeType;
        private string _rangeName;
        private string _rangeValue;
        private string _rangeTypeRepalceExpress;

        public string BigType
        {
            get { return _bigType; }
            set { _bigType = value; }
        }

        public string IsDisplayPerson
        {
            get { return _isDisplayPerson; }
            set
            {
                _isDisplayPerson = value;
                NotifyPropertyChanged("IsDisplayPerson");
            }
        }


        /// <summary>
        /// The name passed to NotifyPropertyChanged must match the property exactly, lowercase
        /// leading i included, or bindings to isPerson will not update.
        /// </summary>
        public bool isPerson
        {
            get { return _isPerson; }
            set
            {
                _isPerson = value; NotifyPropertyChanged("isPerson");
            }
        }


        public string IsDisplayAllPerson
        {
            get { return _isDisplayAllPerson; }
            set
            {
                _isDisplayAllPerson = value;
                NotifyPropertyChanged("IsDisplayAllPerson");
            }
        }

        public bool isAllPerson
        {
            get { return _isAllPerson; }
            set
            {
                _isAllPerson = value; NotifyPropertyChanged("isAllPerson");
            }
        }

        public string IsDisplayRange
        {
            get { return _isDisplayRange; }
            set
            {
                _isDisplayRange = value;
                NotifyPropertyChanged("IsDisplayRange");
            }
        }

        /// <summary>
        /// Setting this raises no change event, so a bound view keeps showing the old value until
        /// it reads the object again.
        /// </summary>
        public string RangeType
        {
            get { return _rangeType; }
            set { _rangeType = value; }
        }

        public string RangeTypeRepalceExpress
        {
            get
            {
                return _rangeTypeRepalceExpress;
            }
            set
            {
                _rangeTypeRepalceExpress = value;
            }
        }

        public string RangeName
        {
            get { return _rangeName; }
            set
            {
                _rangeName = value; NotifyPropertyChanged("RangeName");
            }
        }

        public string RangeValue
        {
            get { return _rangeValue; }
            set
            {
                _rangeValue = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name. The null check covers the case where no view
        /// has subscribed yet, when invoking the event would throw NullReferenceException.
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
