/*
 * Holds a name/value pair whose setters each raise PropertyChanged. It is used for field choices
 * and for custom CSS properties.
 */
namespace FormGen
{
    using System.ComponentModel;

    public class Option : INotifyPropertyChanged
    {
        private string _name = string.Empty;
        private string _value = string.Empty;

        public string Name
        {
            get { return this._name; }
            set { this._name = value; NotifyPropertyChanged("Name"); }
        }

        public string Value
        {
            get { return this._value; }
            set { this._value = value; NotifyPropertyChanged("Value"); }
        }

        public Option()
        {

        }

        /// <summary>
        /// Reads the source's backing fields and assigns them through the setters. A null source
        /// throws.
        /// </summary>
        public Option(Option opt)
        {
            this.Name = opt._name;
            this.Value = opt._value;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            // No subscribers leaves the event null, so the check avoids a NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }            
        }

        #endregion
    }
}
