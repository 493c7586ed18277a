/*
 * Hosts the editor for a form project held in a Form object, and turns that form into a PHP page.
 * Command handlers create, open, save and build projects. TrySave guards each step that would
 * discard unsaved edits, and IsDirty records whether edits are pending. Edits to fields, pages and
 * form properties all set IsDirty. After field edits, UpdateEmails and UpdateMultipage bring the
 * email pickers and the per-page field lists back in line with Form.Fields. The page lists support
 * drag and drop, which moves field entries between pages. Template choice, the save-to-file action
 * and the field count are limited to the demo set.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;

namespace FormGen
{
    /// <summary>
    /// Main program window
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region Data Members

        /// <summary>
        /// Empty until the project is saved or opened; SaveFile treats a blank name as a cue to ask
        /// the user for one.
        /// </summary>
        private string _fileName = String.Empty;
        private bool _isDirty = false;                                                        // form was changed
        private Form _form;
        /// <summary>
        /// Data format key under which a dragged Option is placed in the DataObject, and which the
        /// drop handlers check for.
        /// </summary>
        private const String DragNDropTypeName = "FormFieldItemFormat";
        /// <summary>
        /// Drag state shared by the page-list mouse handlers: the pressed item, its list and the
        /// press point. A null _dragItem means no drag is pending.
        /// </summary>
        private ListBoxItem _dragItem;
        private ListBox _dragSource;
        private Point _dragStart;

        /// <summary>
        /// Field templates keyed by form type. Custom maps to an empty list, so choosing it clears
        /// the fields. OnFormPropertyChanged copies these fields rather than adding them, so the
        /// shared templates are never edited.
        /// </summary>
        private static readonly Dictionary<FormTypes, FieldsList> _predefinedForms = 
        new Dictionary<FormTypes, FieldsList>()
        {
            { FormTypes.Custom, new FieldsList() },
            { FormTypes.SimpleContact, new FieldsList()
                {
                    new Field() {  Name = "NAME", Caption = "Full Name", FieldType = FieldTypes.FullName,  Required = true},   
                    new Field() {  Name = "EMAIL", Caption = "Email", FieldType = FieldTypes.Email, Required = true},  
                    new Field() {  Name = "SUBJECT", Caption = "Subject", FieldType = FieldTypes.TextBox, Required = true},  
                    new Field() {  Name = "MESSAGE", Caption = "Message", FieldType = FieldTypes.TextArea, Required = true}  
                }
            },
            { FormTypes.ContactAndMailingList, new FieldsList() 
                {
                    new Field() {  Name = "NAME", Caption = "Full Name", FieldType = FieldTypes.FullName,  Required = true},   
                    new Field() {  Name = "ZIP", Caption = "ZIP", FieldType = FieldTypes.Zip, Required = true},  
                    new Field() {  Name = "URL", Caption = "URL", FieldType = FieldTypes.URL, Required = true},  
                    new Field() {  Name = "PHONE", Caption = "Phone", FieldType = FieldTypes.Phone, Required = true},  
                    new Field() {  Name = "CITY", Caption = "City", FieldType = FieldTypes.TextBox, Required = true},   
                    new Field() {  Name = "COUNTRY", Caption = "Country", FieldType = FieldTypes.CountriesList, Required = true},   
                    new Field() {  Name = "MESSAGE", Caption = "Message", FieldType = FieldTypes.TextArea, Required = true}                    
                }
            },
            { FormTypes.CallBackOrder, new FieldsList() 
                {
                    new Field() {  Name = "NAME", Caption = "Full Name", FieldType = FieldTypes.FullName,  Required = true},   
                    new Field() {  Name = "EMAIL", Caption = "Email", FieldType = FieldTypes.Email, Required = true},  
                    new Field() {  Name = "MOBILE", Caption = "Mobile", FieldType = FieldTypes.CellPhone, Required = true}    
                }
            },
            { FormTypes.ContactSupport, new FieldsList() 
                {
                    new Field() {  Name = "NAME", Caption = "Full Name", FieldType = FieldTypes.FullName,  Required = true},   
                    new Field() {  Name = "COMPANY", Caption = "Company", FieldType = FieldTypes.TextBox, Required = true},  
                    new Field() {  Name = "URL", Caption = "Your web site", FieldType = FieldTypes.URL, Required = true},  
                    new Field() {  Name = "EMAIL", Caption = "Email", FieldType = FieldTypes.Email, Required = true},  
                    new Field() {  Name = "SUBJECT", Caption = "Subject", FieldType = FieldTypes.TextBox, Required = true},   
                    new Field() {  Name = "PRODUCT", Caption = "Product", FieldType = FieldTypes.ComboBox, Required = true, Options = new OptionsList() { new Option() { Name = "Product", Value = "Product" }} },   
                    new Field() {  Name = "PROBLEM", Caption = "Description of the problem", FieldType = FieldTypes.TextArea, Required = true}                    
                }
            },
            { FormTypes.ContactsPlusSubjectPlusProduct, new FieldsList() 
                {
                    new Field() {  Name = "NAME", Caption = "Full Name", FieldType = FieldTypes.FullName,  Required = true},   
                    new Field() {  Name = "DATE", Caption = "Date", FieldType = FieldTypes.Calendar, Required = true},  
                    new Field() {  Name = "EMAIL", Caption = "Email", FieldType = FieldTypes.Email, Required = true},  
                    new Field() {  Name = "ADDRESS", Caption = "Address", FieldType = FieldTypes.TextArea, Required = true},  
                    new Field() {  Name = "PHONE", Caption = "Phone", FieldType = FieldTypes.Phone, Required = true},   
                    new Field() {  Name = "SUBJECT", Caption = "Subject", FieldType = FieldTypes.ComboBox, Required = true, 
                        Options = new OptionsList() { new Option() { Name = "Presale Question", Value = "Presale Question" }, new Option() { Name = "Technical Support", Value = "Technical Support" }, new Option() { Name = "Billing Issue", Value = "Billing Issue" }  }},   
                    new Field() {  Name = "PROBLEM", Caption = "Problem description", FieldType = FieldTypes.TextArea, Required = true}                    
                }
            },
            { FormTypes.FullContactForm, new FieldsList() 
                {
                    new Field() {  Name = "NAME", Caption = "Full Name", FieldType = FieldTypes.FullName,  Required = true},   
                    new Field() {  Name = "COUNTRY", Caption = "Country", FieldType = FieldTypes.CountriesList, Required = true},  
                    new Field() {  Name = "STATE", Caption = "State", FieldType = FieldTypes.StatesList, Required = true},  
                    new Field() {  Name = "CITY", Caption = "City", FieldType = FieldTypes.TextBox, Required = true},   
                    new Field() {  Name = "ZIP", Caption = "ZIP", FieldType = FieldTypes.Zip, Required = true},   
                    new Field() {  Name = "ADDRESS", Caption = "Address", FieldType = FieldTypes.TextArea, Required = true}                    
                }
            }
        };
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public MainWindow()
        {
            // The default page and styles are added here too, so the bound controls start with a
            // form that already has a page to list fields on.
            Form = new Form();  // create new form before control initialization
            Form.Pages.AddDefaultPage();
            Form.Styles.AddDefaultStyles();
            InitializeComponent();
            Title = Properties.Settings.Default.ApplicationName;
            // The title is the configured application name followed by " DEMO".
            Title += " DEMO";
        }
        #endregion

        #region Properties
        public Form Form
        {
            get { return _form; }
            set
            {
                // Detaching from the old form stops its late property changes from marking this
                // window dirty. A null value is swapped for an empty Form, so the getter never
                // returns null after the first set.
                if (_form != null)  _form.PropertyChanged -= OnFormPropertyChanged;
                _form = value != null ? value : new Form();
                NotifyPropertyChanged("Form");
                _form.PropertyChanged += OnFormPropertyChanged;
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            // Notifies only on a real change, so repeated IsDirty = true calls raise no extra
            // events.
            set { if (value != _isDirty) { _isDirty = value; NotifyPropertyChanged("IsDirty"); } }
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; NotifyPropertyChanged("FileName"); }
        }
        #endregion

        #region Commands Handlers

 
        /// <summary>
        /// Handles command for creating new file
        /// </summary>
        private void OnNewFile(object target, ExecutedRoutedEventArgs e)
        {
            // TrySave returns false when the user cancels or the save fails, and the current
            // project is then kept.
            if (!TrySave())
                return;
            Form = new Form();
            Form.Pages.AddDefaultPage();
            Form.Styles.AddDefaultStyles();
            FileName = String.Empty;
            // Reset last, because setting Form and its defaults does not go through
            // OnFormPropertyChanged for the new instance.
            IsDirty = false;
        }

        /// <summary>
        /// Handles command for opening existing file
        /// </summary>
        private void OnOpenFile(object target, ExecutedRoutedEventArgs e)
        {
            if (!TrySave())
                return;
            // File.Exists is false for an empty or null name, so a cancelled dialog loads nothing.
            String fileName = FS.BrowseOpenFile(this, "Form Builder files|*.pfb", "pfb", "");
            if (File.Exists(fileName))
                LoadFile(fileName);
        }

        /// <summary>
        /// Handles command for building PHP file
        /// </summary>
        private void OnBuildFile(object target, ExecutedRoutedEventArgs e)
        {
            // Checks run in a fixed order and stop at the first failure. Each failure switches
            // mainTabs to the tab that holds the faulty input: 0 for form identity, 1 for fields,
            // 2 for actions, 3 for layout and CSS, 4 for pages.
            if (!UI.ValidateControls(formName, formID, formTitle, formMsg)) { mainTabs.SelectedIndex = 0; return; }
            if (Form.Fields.Count == 0)
            {
                MessageBox.Show("Please add at least one field before proceed.");
                mainTabs.SelectedIndex = 1; 
                return;
            }
            if (!Form.SendEmailAction && !Form.AutoReplyAction)
            {
                MessageBox.Show("Please select at least one form action before proceed.");
                mainTabs.SelectedIndex = 2;
                return;
            }
            if (Form.SendEmailAction || Form.AutoReplyAction)
            {
                // Email actions need an email-type field in the form, because the recipient is
                // chosen from those field names.
                if (!Form.Fields.ContainsType(FieldTypes.Email))
                {
                    MessageBox.Show("You have selected to send email as an action but no email fields found in form.");
                    mainTabs.SelectedIndex = 1;
                    return;
                }
            }
            if (Form.SendEmailAction)
            {
                if (!UI.ValidateControls(notifyAdminEmail)) { mainTabs.SelectedIndex = 2; return; }
                // The dropdown is opened so the user sees which email fields are available to pick
                // from.
                if (!ValidateEmail(notifyEmail))  { mainTabs.SelectedIndex = 2; notifyEmail.IsDropDownOpen = true; return; }
            }
            if (Form.AutoReplyAction)
            {
                if (!UI.ValidateControls(responseAdminEmail, responseMessage)) { mainTabs.SelectedIndex = 2; return; }
                if (!ValidateEmail(responseEmail))  { mainTabs.SelectedIndex = 2; responseEmail.IsDropDownOpen = true; return; }
            }
            if (Form.SaveFileAction)
            {
                if (!UI.ValidateControls(saveFile)) { mainTabs.SelectedIndex = 2; return; }
            }
            if (!UI.ValidateControls(headerPanel, footerPanel, leftPanel, rightPanel)) { mainTabs.SelectedIndex = 3; return; }
            // The CSS path is checked only when styling comes from an external file.
            if (Form.StylingSource == StylingSources.CssFile && !File.Exists(Form.CssPath))
            {
                MessageBox.Show("The CSS file specified doesn't exist."); mainTabs.SelectedIndex = 3; 
                return;
            }
            if (Form.MultiPage)
            {
                // In multi-page mode every page must hold at least one field before output is
                // written.
                foreach (Page page in Form.Pages)
                {
                    if (page.Fields.Count == 0)
                    {
                        MessageBox.Show("You have empty page (no fields present).\nPlease remove this page or add fields to it.");
                        mainTabs.SelectedIndex = 4;
                        return;
                    }
                }
            }
            // The result is trimmed and checked for length, so a cancelled or blank choice writes
            // nothing.
            String fileName = FS.BrowseSaveFile(this, "PHP files|*.php", ".php", "", Form.Title).Trim();
            if (fileName.Length > 0)
            {
                try
                {
                    // The generator gets the output path as well as the form. Any write or
                    // generation exception is reported rather than thrown.
                    using (StreamWriter stream = new StreamWriter(fileName))
                        stream.Write(new PhpGenerator(Form, fileName).GenerateForm());
                    MessageBox.Show("PHP file has been generated sucessfully");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("An error occured during save procedure:\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Handles command for saving file
        /// </summary>
        private void OnSaveFile(object target, ExecutedRoutedEventArgs e)
        {
            SaveFile();
        }

        /// <summary>
        /// Handles command for navigating to a contact url 
        /// </summary>
        private void OnContact(object target, ExecutedRoutedEventArgs e)
        {
            FS.OpenLocation("http://www.vendor-site.example/");
        }

        /// <summary>
        /// Handles command for navigating to a purchase url 
        /// </summary>
        private void OnBuy(object target, ExecutedRoutedEventArgs e)
        {
            FS.OpenLocation("http://www.vendor-site.example/");
        }

        /// <summary>
        /// Handles command for invoking Help window
        /// </summary>
        private void OnHelp(object target, ExecutedRoutedEventArgs e)
        {
            // Opens the help file that sits in the application folder.
            FS.OpenLocation(FS.GetFileInAppFolder("help.chm"));
        }

        /// <summary>
        /// Handles command for invoking About window
        /// </summary>
        private void OnAbout(object target, ExecutedRoutedEventArgs e)
        {
            new AboutWindow().ShowModal(this);
        }

        /// <summary>
        /// Add new field to form
        /// </summary>
        private void OnAddField(object target, ExecutedRoutedEventArgs e)
        {
            // The demo caps the form at 5 fields. LoadFile enforces the same limit by trimming
            // loaded forms.
            if (Form.Fields.Count >= 5)
            { 
                MessageBox.Show("You cannot use more than 5 fields in Demo version.");
                return;
            }
            FieldWindow window = new FieldWindow();
            // On OK the new field is appended, and UpdateMultipage then places it on the first
            // page.
            if (window.ShowModal(this, Form, new Field()) == true)
            {
                Form.Fields.Add(window.Field);
                UpdateMultipage();
                IsDirty = true;
            }
        }


        /// <summary>
        /// Handles command for modifying field
        /// </summary>
        private void OnEditField(object target, ExecutedRoutedEventArgs e)
        {
            if (!(fieldsList.SelectedItem is Field)) return;
            // EditField edits the selected field in place.
            EditField(fieldsList.SelectedItem as Field);
        }

        private void OnDeleteAllFields(object target, ExecutedRoutedEventArgs e)
        {
            if (MessageBox.Show("Do you really want to delete all fields?\nThis operation cannot be undone.", "Delete all", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Form.Fields.Clear();
                // The email pickers are rebuilt because the email fields they listed are gone.
                UpdateEmails(notifyEmail);
                UpdateEmails(responseEmail);
                UpdateMultipage();
                IsDirty = true;
            }
        }

        private void OnAddPage(object target, ExecutedRoutedEventArgs e)
        {
            // Only reachable in multi-page mode, because OnCanAddPage checks Form.MultiPage.
            Form.Pages.Add(new Page() { Title = "New Page" });
            IsDirty = true;
        }

        private void OnDeletePage(object target, ExecutedRoutedEventArgs e)
        {
            if (!(pagesList.SelectedItem is Page)) return;
            // The deleted page's fields go to the page before it, or to the next page when the
            // first page is deleted. With three pages, deleting index 2 sends its fields to index
            // 1, and deleting index 0 sends them to index 1. OnCanDeletePage requires more than
            // one page, so the neighbour index stays in range.
            Page page = pagesList.Items[pagesList.SelectedIndex + (pagesList.SelectedIndex > 0 ? -1 : 1)] as Page;
            foreach (Option option in (pagesList.SelectedItem as Page).Fields)
            {
                page.Fields.Add(option);
            }
            (pagesList.SelectedItem as Page).Fields.Clear();
            Form.Pages.Remove(pagesList.SelectedItem as Page);
            IsDirty = true;
        }

        #endregion

        #region CanExecute Handlers

        private void AlwaysEnabledCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OnCanEditField(object sender, CanExecuteRoutedEventArgs e)
        {
            // The named controls can be null while InitializeComponent is still building the
            // window, so they are checked before use.
            e.CanExecute = fieldsList != null && fieldsList.SelectedItem != null;
        }

        private void OnCanDeleteAllFields(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = fieldsList != null && fieldsList.Items.Count > 0;
        }

        private void OnCanAddPage(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Form.MultiPage;
        }

        private void OnCanDeletePage(object sender, CanExecuteRoutedEventArgs e)
        {
            // At least one page must remain after a deletion, so the command is disabled when only
            // one page is left.
            e.CanExecute = Form.MultiPage && pagesList != null && pagesList.Items.Count > 1;
        }

        #endregion

        #region Control Event Handlers

        /// <summary>
        /// Handles window closing event for verifying that all data is saved and
        /// cancels it if needed
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps the window open when the user cancels or the save fails.
            if (!TrySave())
                e.Cancel = true;
        }

        /// <summary>
        /// Handles any form property change for updating data
        /// </summary>
        private void OnFormPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FormType")
            {
                // Only SimpleContact and Custom may be selected. Any other template is reset to
                // Custom and leaves the fields untouched.
                if (Form.FormType != FormTypes.SimpleContact && Form.FormType != FormTypes.Custom)
                {
                    MessageBox.Show("This template is available only in full version");
                    Form.FormType = FormTypes.Custom;
                    return;
                }
                // The fields are replaced with copies of the template fields, and then the pages
                // are synced to the new set.
                Form.Fields.Clear();
                foreach (Field field in _predefinedForms[Form.FormType])
                    Form.Fields.Add(new Field(field));
                UpdateMultipage();
            }
            else if (e.PropertyName == "SaveFileAction" && Form.SaveFileAction)
            {
                // The save-to-file action is switched back off as soon as it is turned on.
                MessageBox.Show("This action is available only in full version");
                Form.SaveFileAction = false;
            }
            // Every other form property change just marks the project dirty.
            IsDirty = true;
        }

        private void OnPagePreviewMouseDownLeft(object sender, MouseButtonEventArgs e)
        {
            // The press point is taken relative to the window, so the move handler can compare
            // points in the same coordinate space.
            _dragStart = e.GetPosition(this);
            // The press may land on a child element of the item, so the enclosing ListBoxItem is
            // found by walking up the visual tree.
            _dragItem = UI.FindVisualParent<ListBoxItem>(e.OriginalSource as Visual);
            _dragSource = sender as ListBox;
        }

        private void OnPagePreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point position = e.GetPosition(this);
            Vector diff = _dragStart - position;
            if (_dragItem == null || e.LeftButton != MouseButtonState.Pressed)
                return;
            // A drag starts only after the pointer moves past the system drag threshold on either
            // axis, so plain clicks still select items. DoDragDrop returns once the drop ends, and
            // the pending item is then cleared.
            if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                Option item = _dragItem.Content as Option;
                if (item != null)
                {
                    DataObject data = new DataObject(DragNDropTypeName, item);
                    DragDrop.DoDragDrop(_dragItem, data, DragDropEffects.Move);
                }
                _dragItem = null;
            }
        }

        private void OnPagePreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the item on release or capture loss stops a later mouse move from starting
            // a stale drag.
            _dragItem = null;
        }

        private void OnPageLostMouseCapture(object sender, MouseEventArgs e)
        {
            _dragItem = null;
        }

        private void OnPageDragEnter(object sender, DragEventArgs e)
        {
            // Data in the drag format, coming from a sender other than e.Source, is left with its
            // default effect. Anything else is marked as not droppable and handled here.
            if (e.Data.GetDataPresent(DragNDropTypeName) && sender != e.Source)
                return;
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void OnPageDropField(object sender, DragEventArgs e)
        {
            // Each page list's DataContext is its Page. The source page comes from the list saved
            // on mouse down, because the drag data holds only the Option.
            if (!e.Data.GetDataPresent(DragNDropTypeName) || _dragSource == null || !(sender is ListBox))
                return;
            Option data = e.Data.GetData(DragNDropTypeName) as Option;
            Page sourcePage = _dragSource.DataContext as Page;
            Page targetPage = (sender as ListBox).DataContext as Page;
            // A drop onto the page the entry came from changes nothing.
            if(data != null && sourcePage != null && targetPage != null && sourcePage != targetPage)
            {
                sourcePage.Fields.Remove(data);
                targetPage.Fields.Add(data);
                IsDirty = true;
            }
        }

        private void OnPageElementGotFocus(object sender, RoutedEventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
                return;
            Page page = control.DataContext as Page;
            if (page == null)
                return;
            // Keeps pagesList selection on the page whose control has focus, so DeletePage acts on
            // the page being edited.
            if (pagesList.SelectedItem != page)
                pagesList.SelectedItem = page;
        }

        private void OnPageTitleUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Delete field handler (invoked from button)
        /// </summary>
        private void OnDeleteField(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button == null)
                return;
            // The button sits in a field item template, so its DataContext is the field to remove.
            Field field = button.DataContext as Field;
            if (field == null)
                return;
            Form.Fields.Remove(field);
            UpdateEmails(notifyEmail);
            UpdateEmails(responseEmail);
            UpdateMultipage();
            IsDirty = true;
        }

        /// <summary>
        /// Handles double-click for editing fields
        /// </summary>
        private void OnFieldMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click opens the editor.
            if (e.ClickCount != 2)
                return;
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
                return;
            Field field = element.DataContext as Field;
            if (field == null)
                return;
            EditField(field);
        }

        private void OnEmailsDropDownOpened(object sender, EventArgs e)
        {
            // The list is rebuilt each time it opens, so it shows the current email fields.
            ComboBox combo = sender as ComboBox;
            if (combo != null)
                UpdateEmails(combo);
        }

        private void OnRunCssEditor(object sender, RoutedEventArgs e)
        {
            CssWindow window = new CssWindow();
            window.Owner = this;
            window.Styles = Form.Styles;
            window.cssText.Text = Form.CustomCss;
            // Styles are given to the editor, and the CSS text is written back, trimmed, only when
            // the dialog returns true.
            if (window.ShowDialog() == true)
                Form.CustomCss = window.cssText.Text.Trim();
        }

        private void OnBrowseCss(object sender, RoutedEventArgs e)
        {
            String fileName = FS.BrowseOpenFile(this, "CSS files|*.css", ".css", "");
            if(fileName != null && File.Exists(fileName))
                Form.CssPath = fileName;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Verifies that all data is saved and save it if the user agrees.
        /// </summary>
        /// <returns>True if all data is saved, otherwise False.</returns>
        private Boolean TrySave()
        {
            // A clean project needs no prompt and lets the caller go on.
            if (!_isDirty)
                return true;    // there is no data to save
            // Yes saves and returns the save result, No discards the edits and returns true, and
            // Cancel returns false so the caller aborts.
            MessageBoxResult result = MessageBox.Show("Do you want to save current form project before closing it?", Properties.Settings.Default.ApplicationName, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            if (result == MessageBoxResult.Cancel)
                return false;
            if (result == MessageBoxResult.No)
                return true;
            return SaveFile();
        }

        /// <summary>
        /// Save current form to file and set saved state
        /// </summary>
        private Boolean SaveFile()
        {
            // Save document
            if (String.IsNullOrWhiteSpace(FileName))
                FileName = FS.BrowseSaveFile(this, "Form files|*.pfb", "pfb", "", "New Form.pfb");
            // The name is blank again if the user cancelled the save dialog, and the save is then
            // treated as failed.
            if (String.IsNullOrWhiteSpace(FileName))
                return false;
            // IsDirty is cleared only when serialization succeeds, so a failed save still counts
            // as unsaved.
            Boolean success = FS.Serialize<Form>(FileName, Form);
            if (success)
                IsDirty = false;
            else
                MessageBox.Show("Failed to save file: " + FileName);
            return success;
        }

        /// <summary>
        /// Load form from specified file and set saved state
        /// </summary>
        /// <param name="fileName">A name of file to read from</param>
        /// <returns>True if read successfully, otherwise False.</returns>
        private Boolean LoadFile(String fileName)
        {
            // A null result means the file could not be read as a Form.
            Form loadedForm = FS.Deserialize<Form>(fileName);
            if (loadedForm != null)
            {
                FileName = fileName;
                // The Form setter moves the change subscription to the loaded form.
                Form = loadedForm;
                // Fields beyond the fifth are removed from the end. A project with 7 fields keeps
                // its first 5.
                while (Form.Fields.Count > 5)
                    Form.Fields.RemoveAt(Form.Fields.Count - 1);
                UpdateEmails(notifyEmail);
                UpdateEmails(responseEmail);
                // Called before UpdateMultipage, which adds unplaced fields to Form.Pages[0].
                Form.Pages.AddDefaultPage();
                // Page entries that point at trimmed fields are dropped here, and fields missing
                // from every page are added to the first page.
                UpdateMultipage();
                // Set last, because the steps above can change the form through its own events.
                IsDirty = false;
                return true;
            }
            else
            {
                MessageBox.Show(this, "Failed to open form project.", Properties.Settings.Default.ApplicationName);
                return false;
            }
        }

        /// <summary>
        /// Edit selected field
        /// </summary>
        private void EditField(Field field)
        {
            FieldWindow window = new FieldWindow();
            // The field dialog edits the passed field directly. This snapshot lets a cancel
            // restore every property through CopyFrom.
            Field temp = new Field(field);
            if (window.ShowModal(this, Form, field) == true)
            {
                UpdateEmails(notifyEmail);
                UpdateEmails(responseEmail);
                UpdateMultipage();
                IsDirty = true;
            }
            else
            {
                field.CopyFrom(temp);
            }
        }

        /// <summary>
        /// Update email combobox
        /// </summary>
        private void UpdateEmails(ComboBox combo)
        {
            if (combo == null) return;
            // The text is captured before the items are cleared, so the previous choice can be
            // selected again if the field still exists. With text "EMAIL" and email fields EMAIL
            // and EMAIL2, both names are listed and index 0 is selected.
            String displayed = combo.Text;
            if (String.IsNullOrWhiteSpace(displayed))
                displayed = String.Empty;
            combo.Items.Clear();
            int index;
            foreach (Field field in Form.Fields)
            {
                // Only email-type fields are listed, by name, in form order.
                if (field.FieldType == FieldTypes.Email)
                {
                    index = combo.Items.Add(field.Name);
                    if (field.Name == displayed)
                        combo.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Validate that Form.Fields contains field of email type
        /// and has name equals to current combo box value
        /// </summary>
        private Boolean ValidateEmail(ComboBox combo)
        {
            // Passes only when the combo text exactly matches the name of an email-type field. A
            // renamed or deleted field fails here.
            foreach (Field field in Form.Fields)
            {
                if (field.FieldType == FieldTypes.Email && field.Name == combo.Text)
                    return true;
            }
            MessageBox.Show("Please select email field for the action.");
            return false;
        }

        /// <summary>
        /// Keeps the page lists consistent with Form.Fields in two passes. The first pass removes
        /// page entries whose names no longer match a field, iterating backwards so RemoveAt
        /// doesn't skip items. The second pass appends each field that appears on no page to the
        /// first page, comparing names case-insensitively. With fields NAME and EMAIL, and pages
        /// [NAME] and [OLD], OLD is removed and EMAIL joins page 0. Form.Pages must hold a page
        /// whenever a field is unplaced.
        /// </summary>
        private void UpdateMultipage()
        {
            foreach (Page page in Form.Pages)
            {
                for (int i = page.Fields.Count - 1; i >= 0; i--)
                {
                    if (!Form.Fields.ContainsField(page.Fields[i].Name))
                        page.Fields.RemoveAt(i);
                }
            }
            foreach (Field field in Form.Fields)
            {
                bool found = false;
                foreach (Page page in Form.Pages)
                {
                    foreach (Option option in page.Fields)
                    {
                        if (String.Compare(field.Name, option.Name, true) == 0)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found) 
                        break;
                }
                if (!found)
                    Form.Pages[0].Fields.Add(new Option() { Name = field.Name });
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void NotifyPropertyChanged(String propertyName)
        {
            // The handler is read and checked for null first, because raising an event that has no
            // subscribers would throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
