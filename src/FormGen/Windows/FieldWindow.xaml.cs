using System;
using System.Windows;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;


namespace FormGen
{
	/// <summary>
	/// Window to edit single form field properties. We have to associate some form with this window in
	/// order to validate better.
	/// </summary>
	public partial class FieldWindow : Window, INotifyPropertyChanged
	{
		private Field _field = null;
		private Form _form = new Form();


		#region Constructors

		public FieldWindow()
		{
			// Field is assigned before InitializeComponent so the bindings start with a non-null
			// object. UpdateUploadTypes does nothing here because fieldUploadTypes does not exist
			// yet.
			Field = new Field();
			InitializeComponent();
		}

		#endregion


		#region Public Properties

		public Field Field
		{
			get
			{
				return _field;
			}
			private set
			{
				// unsubscribe as we use data object
				if ( _field != null )
					_field.PropertyChanged -= new PropertyChangedEventHandler( OnFieldPropertyChanged );
				// A null argument is replaced by a new Field, so handlers and bindings always have
				// an instance.
				_field = value == null ? new Field() : value;
				UpdateUploadTypes();
				// notify view model should be updated
				NotifyPropertyChanged( "Field" );
				// register for events now
				_field.PropertyChanged += new PropertyChangedEventHandler( OnFieldPropertyChanged );
			}
		}


		public Form Form
		{
			get
			{
				return _form;
			}
			private set
			{
				_form = value == null ? new Form() : value;
				NotifyPropertyChanged( "Form" );
			}
		}

		#endregion


		#region Field Event Handlers

		private void OnFieldPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if ( e.PropertyName == "FieldType" )
			{
				FieldTypes type = Field.FieldType;
			}
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Shows form field modal editing window.
		/// </summary>
		/// <param name="owner">parent window</param>
		/// <param name="form">parent form to validation</param>
		/// <param name="field">field to edit</param>
		/// <returns>dialog results</returns>
		public bool? ShowModal( Window owner, Form form, Field field )
		{
			Owner = owner;
			// Form and Field are assigned before the rule is configured, so the rule sees the
			// replaced objects. A null argument becomes a new instance.
			Form = form;
			Field = field;

			// once everything is initilized we need to set extra validation parameter for unique field name
			// and we have to do it for field name only and nothing else, so for validation rule factory I
			// will use direct access
			Binding namingBinding = fieldName.GetBindingExpression( TextBox.TextProperty ).ParentBinding;
			// The index assumes the unique-name rule is the second validation rule declared on the
			// fieldName binding in XAML. If the rules are reordered, the cast yields null and the
			// next line throws.
			UniqueFieldValidationRule rule = namingBinding.ValidationRules[ 1 ] as UniqueFieldValidationRule;
			rule.Fields = Form.Fields;
			// The field's own entry is passed so it is not reported as a duplicate of itself.
			rule.OwnField = Field;

			// just to validate now on existing field name
			if ( Field.Name.Length > 0 )
				UI.ValidateControl( fieldName, TextBox.TextProperty );

			return ShowDialog();
		}

		#endregion


		#region INotifyPropertyChanged Interface Implementation

		public event PropertyChangedEventHandler PropertyChanged;


		/// <summary>
		/// Notifies system that changes could be done for property.
		/// </summary>
		/// <param name="propertyName">non-null absolute value of property name</param>
		private void NotifyPropertyChanged( String propertyName )
		{
			// PropertyChanged is null when nothing is subscribed.
			if ( PropertyChanged != null )
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}

		#endregion


		#region Event Handlers

		/// <summary>
		/// Ok button click event handler. Just validate all controls and set dialog result.
		/// </summary>
		/// <param name="sender">event source</param>
		/// <param name="e">event data</param>
		private void OnApply( object sender, RoutedEventArgs e )
		{
			// Until full version available - just show message on upload field type and exit
			if ( Field.FieldType == FieldTypes.Upload )
			{
				MessageBox.Show( "Upload field type is available only in full version" );
				return;
			}

			// validate all controls
			if ( !UI.ValidateControls( fieldCaption, fieldName, fieldValue, fieldMsg ) )
				return;

			// check on nesessary options whether provided or not
			switch ( Field.FieldType )
			{
			case FieldTypes.ComboBox:
			case FieldTypes.Listbox:
			case FieldTypes.CheckBox:
			case FieldTypes.RadioButton:
				// These types render their options, so at least one option is required.
				if ( Field.Options.Count == 0 )
				{
					MessageBox.Show( "This field type requires options. Please add at least one option." );
					return;
				}
				break;
			}

			// prepare values
			UploadTypes types = 0;
			// The selected flags are OR-ed together. For example, items 1 and 4 give 5, and no
			// selection gives 0.
			if ( fieldUploadTypes.SelectedItems != null )
				foreach ( UploadTypes item in fieldUploadTypes.SelectedItems )
					types |= item;
			// Upload types are written only after every check above has passed.
			_field.UploadType = types;

			// close dialog with success
			DialogResult = true;
		}


		/// <summary>
		/// Adds new option to options list from entry field.
		/// </summary>
		/// <param name="sender">event source</param>
		/// <param name="e">event data</param>
		private void OnAddOption( object sender, RoutedEventArgs e )
		{
			// pre-validate on option - it should be alphanumeric and not empty
			AlphaNumericValidationRule rule = new AlphaNumericValidationRule( true, false );
			ValidationResult result = rule.Validate( fieldOption.Text, CultureInfo.CurrentCulture );
			if ( !result.IsValid )
			{
				MessageBox.Show( "Please correct option value before adding it:\n" + result.ErrorContent.ToString() );
				return;
			}

			// value is valid - just add new option to the list
			string trimmedOption = fieldOption.Text.Trim();
			Field.Options.Add( new Option
			{
				Name = trimmedOption,
				Value = trimmedOption,
			} );

			// clean text box
			fieldOption.Text = string.Empty;
		}


		/// <summary>
		/// Deletes option item bound to the clicked button from the options list.
		/// </summary>
		/// <param name="sender">event source</param>
		/// <param name="e">event data</param>
		private void OnDeleteOption( object sender, RoutedEventArgs e )
		{
			Button button = sender as Button;
			if ( button == null )
				return;

			// Each delete button's DataContext is the Option of its row.
			Option option = button.DataContext as Option;
			if ( option == null )
				return;

			Field.Options.Remove( option );
		}


		private void OnEditOption( Object sender, RoutedEventArgs e )
		{
			// get editable button
			FrameworkElement element = sender as FrameworkElement;
			// get owning list view item
			ListViewItem listViewItem = optionsList.ItemContainerGenerator.ContainerFromItem( element.DataContext ) as ListViewItem;
			if ( listViewItem != null )
			{
				// let it be selected to ease experiance
				listViewItem.BringIntoView();
				listViewItem.IsSelected = true;
				// Manually validate and apply template to get non-null visual tree
				listViewItem.ApplyTemplate();
				// get content presenter which content is editable text block
				ContentPresenter contentPresenter = UI.FindVisualChild<ContentPresenter>( listViewItem, 0 );
				if ( contentPresenter != null )
				{
					contentPresenter.ApplyTemplate();
					// finally find text block content
					EditableTextBlock content = UI.FindVisualChild<EditableTextBlock>( contentPresenter, 0 );
					if ( content != null )
					{
						// put it manually into editing mode
						content.Edit();
					}
				}
			}
		}


		private void OnOptionEditFinished( Object sender, EditFinishedEventArgs e )
		{
			// we need to revert in case of invalid content only
			if ( !e.Cancelled )
			{
				// content should be a valid option - alphanumeric value
				AlphaNumericValidationRule rule = new AlphaNumericValidationRule( true, false );
				// An invalid edit is reverted. A cancelled edit is left to the text block.
				e.Revert = !( rule.Validate( ( sender as EditableTextBlock ).Text, CultureInfo.CurrentCulture ).IsValid );
				if ( !e.Revert )
				{
					// the edited option gets the same trimmed text as name and value, as a new one does
					string trimmedOption = ( sender as EditableTextBlock ).Text.Trim();
					Option option = ( sender as EditableTextBlock ).DataContext as Option;
					option.Name = trimmedOption;
					option.Value = trimmedOption;
				}
			}
		}


		private void OnWindowLoaded( Object sender, RoutedEventArgs e )
		{
			// List item containers are only generated once the window is loaded, so the selection
			// from the bit-mask is applied again here.
			UpdateUploadTypes();
		}


		/// <summary>
		/// The field outlives the window - stop listening to it once the window is closed.
		/// </summary>
		/// <param name="e">event data</param>
		protected override void OnClosed( EventArgs e )
		{
			_field.PropertyChanged -= new PropertyChangedEventHandler( OnFieldPropertyChanged );
			base.OnClosed( e );
		}


		/// <summary>
		/// Unconditional selection of value from bit-mask of allowed upload types.
		/// </summary>
		private void UpdateUploadTypes()
		{
			if ( fieldUploadTypes != null && fieldUploadTypes.Items.Count > 0 )
			{
				for ( int i = 0; i < fieldUploadTypes.Items.Count; i++ )
				{
					// An item is selected when its flag is in the mask. For example, UploadType 5
					// & item 4 is nonzero, so that item is selected.
					if ( ( _field.UploadType & ( UploadTypes ) fieldUploadTypes.Items[ i ] ) != 0 )
					{
						// ContainerFromIndex returns null for an item with no generated container,
						// and such an item is left unselected.
						object itemContainer = fieldUploadTypes.ItemContainerGenerator.ContainerFromIndex( i );
						ListBoxItem listItem = itemContainer as ListBoxItem;
						if ( listItem != null )
							listItem.IsSelected = true;
					}
				}
			}
		}

		#endregion
	}
}
