using System.ComponentModel;

namespace MaskedEditDemo
{
    /// <summary>
    /// The source of the MaskYear and MaskAge two-way bindings; each change is announced so the
    /// bound fields show it.
    /// </summary>
    public class ClsTwoWaySample : INotifyPropertyChanged
    {
        private int _Year;
        private int _Age;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Year
        {
            get { return _Year; }
            set
            {
                _Year = value;
                NotifyPropertyChanged("Year");
            }
        }

        public int Age
        {
            get { return _Age; }
            set
            {
                _Age = value;
                NotifyPropertyChanged("Age");
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
