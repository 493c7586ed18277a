/*
 * Describes one form field as a bindable object. Every property setter raises PropertyChanged with
 * that property's name, so any bound view refreshes after each assignment. CopyFrom writes another
 * field's values through those same setters, so it raises one notification per property. It
 * refills the existing Options collection with cloned options instead of swapping the reference.
 * The Options setter turns null into an empty list, so Options is never null.
 */
namespace FormGen
{
    using System.ComponentModel;

    public class Field : INotifyPropertyChanged
    {
        private FieldTypes _fieldType;
        private UploadTypes _uploadType;
        private string _caption = string.Empty;
        private string _name = string.Empty;
        private string _value = string.Empty;
        private bool _required;
        private string _errorMsg = string.Empty;
        private string _uploadDir = string.Empty;
        /// <summary>
        /// New fields start with 1024 here until it is assigned or copied over by CopyFrom.
        /// </summary>
        private int _maxFileSize = 1024;
        private OptionsList _options = new OptionsList();

        public FieldTypes FieldType
        {
            get { return _fieldType; }
            set { _fieldType = value; NotifyPropertyChanged("FieldType"); }
        }

        public UploadTypes UploadType
        {
            get { return _uploadType; }
            set { _uploadType = value; NotifyPropertyChanged("UploadType"); }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; NotifyPropertyChanged("Caption"); }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; NotifyPropertyChanged("Name"); }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; NotifyPropertyChanged("Value"); }
        }

        public bool Required
        {
            get { return _required; }
            set { _required = value; NotifyPropertyChanged("Required"); }
        }

        public string ErrorMsg
        {
            get { return _errorMsg; }
            set { _errorMsg = value; NotifyPropertyChanged("ErrorMsg"); }
        }

        public string UploadDir
        {
            get { return _uploadDir; }
            set { _uploadDir = value; NotifyPropertyChanged("UploadDir"); }
        }

        public int MaxFileSize
        {
            get { return _maxFileSize; }
            set { _maxFileSize = value; NotifyPropertyChanged("MaxFileSize"); }
        }

        public OptionsList Options
        {
            get { return _options; }
            // Replacing null with an empty list lets CopyFrom call Options.Clear and lets callers
            // enumerate Options without a null check.
            set { _options = value == null ? new OptionsList() : value; NotifyPropertyChanged("Options"); }
        }

        public Field()
        {
        }

        /// <summary>
        /// Delegates to CopyFrom, so a null argument throws when its fields are read.
        /// </summary>
        public Field(Field other)
        {
            CopyFrom(other);
        }

        /// <summary>
        /// Copies by reading the source's backing fields and assigning through this instance's
        /// setters, so subscribers see each change.
        /// </summary>
        public void CopyFrom(Field field)
        {
            this.FieldType = field._fieldType;
            this.Caption = field._caption;
            this.Name = field._name;
            this.Value = field._value;
            this.Required = field._required;
            this.ErrorMsg = field._errorMsg;
            this.UploadType = field._uploadType;
            this.UploadDir = field._uploadDir;
            this.MaxFileSize = field._maxFileSize;
            // Clearing and re-adding keeps the same OptionsList instance, so bindings to Options
            // see Clear and Add notifications rather than a replaced object.
            this.Options.Clear();
            foreach (Option opt in field._options)
            {
                // Each option is cloned, so later edits to the copy's options leave the source
                // field's options unchanged.
                this.Options.Add(new Option(opt));
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null, so raising it unchecked would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
