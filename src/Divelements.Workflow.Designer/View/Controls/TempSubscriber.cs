/*
 * Grid row model wrapping a Subscriber. EventName and IsDisplayBtnDetail raise PropertyChanged so
 * bound cells update when the user picks an event. EventName is stored apart from
 * Subscriber.Action, and the control sets both.
 */
using System.ComponentModel;
using VALRELIO.Workflow.Process;

namespace VALRELIO.Workflow.Designer
{
    public class TempSubscriber : INotifyPropertyChanged
    {

        public Subscriber Subscriber { get; set; }
        private string _eventName;
        private bool _isDisplayBtnDetail;
        public bool IsDisplayBtnDetail
        {
            get { return _isDisplayBtnDetail; }
            set { _isDisplayBtnDetail = value; NotifyPropertyChanged("IsDisplayBtnDetail"); }
        }

        public string EventName
        {
            get { return _eventName; }
            set { _eventName = value; NotifyPropertyChanged("EventName"); }
        }



        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
