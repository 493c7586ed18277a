/*
 * Describes one generated form as a bindable model: name, ID and title, the fields, pages and
 * styles lists, form type, page options, three submission actions with their addresses and
 * messages, the styling choice, CSS, layout panel content and a success message. Every setter
 * stores its value and then raises PropertyChanged with the property's own name, so an editor
 * bound to the form refreshes each time. The three list setters turn null into a new empty list,
 * so those lists are never null. Strings start empty rather than null, and Template starts as
 * Elegant.
 */
namespace FormGen
{
    using System.ComponentModel;

    public class Form : INotifyPropertyChanged
    {
        private string _name = string.Empty;
        private string _id = string.Empty;
        private string _title = string.Empty;
        /// <summary>
        /// All three lists start empty. This class never calls AddDefaultPage or AddDefaultStyles
        /// on them.
        /// </summary>
        private FieldsList _fields = new FieldsList();
        private PagesList _pages = new PagesList();
        private StylesList _styles = new StylesList();
        /// <summary>
        /// Has no initializer, so FormType, like StylingSource, holds its enum's zero value until
        /// set.
        /// </summary>
        private FormTypes _formType;
        /// <summary>
        /// The page option and action flags all start false.
        /// </summary>
        private bool _multiPage;
        private bool _confirmPage;
        private bool _sendEmailAction;
        /// <summary>
        /// Addresses and messages are stored as given, with no format check and no link to whether
        /// their action flag is on.
        /// </summary>
        private string _notifyEmail = string.Empty;
        private string _notifyAdminAddress = string.Empty;
        private bool _autoReplyAction;
        private string _respondEmail = string.Empty;
        private string _respondAdminAddress = string.Empty;
        private string _responseMessage = string.Empty;
        private bool _saveFileAction;
        private string _saveFileName = string.Empty;
        private StylingSources _stylingSource;
        /// <summary>
        /// The only enum field given an explicit start value.
        /// </summary>
        private TemplatesList _template = TemplatesList.Elegant;
        private string _cssPath = string.Empty;
        private string _customCss = string.Empty;
        private string _headerPanel = string.Empty;
        private string _footerPanel = string.Empty;
        private string _leftPanel = string.Empty;
        private string _rightPanel = string.Empty;
        private string _successMsg = string.Empty;

        public string Name
        {
            get { return _name; }
            // Raises the event even when the new value equals the old one. Unlike the list
            // setters, string setters let null through.
            set { _name = value; NotifyPropertyChanged("Name"); }
        }

        public string ID
        {
            get { return _id; }
            set { _id = value; NotifyPropertyChanged("ID"); }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; NotifyPropertyChanged("Title"); }
        }

        public FieldsList Fields
        {
            get { return _fields; }
            // Null becomes a new empty FieldsList. The event still fires, and bound views switch
            // to that new instance.
            set { _fields = value == null ? new FieldsList() : value; NotifyPropertyChanged("Fields"); }
        }

        public PagesList Pages
        {
            get { return _pages; }
            // Same null rule as Fields, so Pages.AddDefaultPage can be called without a null
            // check.
            set { _pages = value == null ? new PagesList() : value; NotifyPropertyChanged("Pages"); }
        }

        public StylesList Styles
        {
            get { return _styles; }
            // Same null rule, so Styles.AddDefaultStyles can always be called directly.
            set { _styles = value == null ? new StylesList() : value; NotifyPropertyChanged("Styles"); }
        }

        public FormTypes FormType
        {
            get { return _formType; }
            set { _formType = value; NotifyPropertyChanged("FormType"); }
        }

        public bool MultiPage
        {
            get { return _multiPage; }
            set { _multiPage = value; NotifyPropertyChanged("MultiPage"); }
        }

        public bool ConfirmPage
        {
            get { return _confirmPage; }
            set { _confirmPage = value; NotifyPropertyChanged("ConfirmPage"); }
        }

        public bool SendEmailAction
        {
            get { return _sendEmailAction; }
            set { _sendEmailAction = value; NotifyPropertyChanged("SendEmailAction"); }
        }

        public string NotifyEmail
        {
            get { return _notifyEmail; }
            set { _notifyEmail = value; NotifyPropertyChanged("NotifyEmail"); }
        }

        public string NotifyAdminAddress
        {
            get { return _notifyAdminAddress; }
            set { _notifyAdminAddress = value; NotifyPropertyChanged("NotifyAdminAddress"); }
        }

        public bool AutoReplyAction
        {
            get { return _autoReplyAction; }
            set { _autoReplyAction = value; NotifyPropertyChanged("AutoReplyAction"); }
        }

        public string RespondEmail
        {
            get { return _respondEmail; }
            set { _respondEmail = value; NotifyPropertyChanged("RespondEmail"); }
        }

        public string RespondAdminAddress
        {
            get { return _respondAdminAddress; }
            set { _respondAdminAddress = value; NotifyPropertyChanged("RespondAdminAddress"); }
        }

        public string ResponseMessage
        {
            get { return _responseMessage; }
            set { _responseMessage = value; NotifyPropertyChanged("ResponseMessage"); }
        }

        public bool SaveFileAction
        {
            get { return _saveFileAction; }
            set { _saveFileAction = value; NotifyPropertyChanged("SaveFileAction"); }
        }

        public string SaveFileName
        {
            get { return _saveFileName; }
            set { _saveFileName = value; NotifyPropertyChanged("SaveFileName"); }
        }

        public StylingSources StylingSource
        {
            get { return _stylingSource; }
            set { _stylingSource = value; NotifyPropertyChanged("StylingSource"); }
        }

        public TemplatesList Template
        {
            get { return _template; }
            set { _template = value; NotifyPropertyChanged("Template"); }
        }

        public string CssPath
        {
            get { return _cssPath; }
            set { _cssPath = value; NotifyPropertyChanged("CssPath"); }
        }

        public string CustomCss
        {
            get { return _customCss; }
            set { _customCss = value; NotifyPropertyChanged("CustomCss"); }
        }

        public string HeaderPanel
        {
            get { return _headerPanel; }
            set { _headerPanel = value; NotifyPropertyChanged("HeaderPanel"); }
        }

        public string FooterPanel
        {
            get { return _footerPanel; }
            set { _footerPanel = value; NotifyPropertyChanged("FooterPanel"); }
        }

        public string LeftPanel
        {
            get { return _leftPanel; }
            set { _leftPanel = value; NotifyPropertyChanged("LeftPanel"); }
        }

        public string RightPanel
        {
            get { return _rightPanel; }
            set { _rightPanel = value; NotifyPropertyChanged("RightPanel"); }
        }

        public string SuccessMsg
        {
            get { return _successMsg; }
            set { _successMsg = value; NotifyPropertyChanged("SuccessMsg"); }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared by every setter, and raises nothing when no handler is attached.
        /// </summary>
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
