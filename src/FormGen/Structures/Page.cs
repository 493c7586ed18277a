/*
 * Names one page of a form and keeps its fields in an OptionsList. Both setters raise
 * PropertyChanged, and a null Fields becomes an empty list, so it is never null.
 */
namespace FormGen
{
    using System.ComponentModel;

    public class Page : INotifyPropertyChanged
    {
        private string _title = string.Empty;
        /// <summary>
        /// Starts empty; AddDefaultPage creates pages that have only a title.
        /// </summary>
        private OptionsList _fields = new OptionsList();

        public string Title
        {
            get { return _title; }
            set { _title = value; NotifyPropertyChanged("Title"); }
        }

        public OptionsList Fields
        {
            get { return _fields; }
            set { _fields = value == null ? new OptionsList() : value; NotifyPropertyChanged("Fields"); }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
