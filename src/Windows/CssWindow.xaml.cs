/*
 * Edits a StylesList of CssClass entries and renders it as CSS text. Adding a custom property
 * inserts a placeholder Option and selects it. It then queues EditProperty at background priority
 * so that the list item's visuals exist before the name editor opens. Finishing a name edit with
 * Enter moves editing to the value column. The colour buttons share one handler that uses a
 * Windows Forms colour dialog. The static GenerateCss builds the text shown in cssText. Saving
 * closes the window with a true result.
 */
namespace FormGen
{
    using System.Text;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for CssWindow.xaml
    /// </summary>
    public partial class CssWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Matches EditProperty's signature so the call can be queued through
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void EditPropertyDelegate(Option property, int index);

        private StylesList _styles;

		public CssWindow()
		{
            _styles = new StylesList();
			this.InitializeComponent();
		}

        public StylesList Styles
        {
            get { return _styles; }
            // Null becomes an empty list, so GenerateCss can always enumerate Styles.
            set { _styles = value == null ? new StylesList() : value; NotifyPropertyChanged("Styles"); }
        }

        private void OnAddCustomProp(object sender, RoutedEventArgs e)
        {
            // The class being edited comes from the property list's DataContext. With none set,
            // the handler does nothing.
            CssClass cssClass = propsList.DataContext as CssClass;
            if (cssClass == null) return;

            var newProperty = new Option();
            newProperty.Name = "name";
            newProperty.Value = "value";

            cssClass.CustomProps.Add(newProperty);
            propsList.SelectedItem = newProperty;
            propsList.ScrollIntoView(newProperty);
            // Schedule editing request. Needed because it will not be possible to edit properties until ListView container is rendered.
            this.Dispatcher.BeginInvoke(new EditPropertyDelegate(EditProperty), System.Windows.Threading.DispatcherPriority.Background, new object[] { newProperty, 0 });      
        }
        
        /// <summary>
        /// Index picks which ContentPresenter inside the row to edit. Callers pass 0 for a new
        /// property's name and 1 to move on to its value. If the row container has not been
        /// generated yet, the method returns without editing.
        /// </summary>
        private void EditProperty(Option property, int index)
        {
            ListViewItem selectedItem = propsList.ItemContainerGenerator.ContainerFromItem(property) as ListViewItem;
            if (selectedItem != null)
            {
                selectedItem.BringIntoView();
                selectedItem.IsSelected = true;
                // Applying templates builds the visual tree now, so FindVisualChild can reach the
                // ContentPresenter and then its EditableTextBlock.
                selectedItem.ApplyTemplate();

                ContentPresenter contentPresenter = UI.FindVisualChild<ContentPresenter>(selectedItem, index);
                if (contentPresenter != null)
                {
                    contentPresenter.ApplyTemplate();
                    EditableTextBlock textBlock = UI.FindVisualChild<EditableTextBlock>(contentPresenter, 0);

                    if (textBlock != null)
                    {
                        textBlock.Edit();
                    }
                } 
            }
        }


        private void OnDeleteProp(object sender, RoutedEventArgs e)
        {
            CssClass cssClass = propsList.DataContext as CssClass;
            if (cssClass == null) return;

            Button button = sender as Button;
            if (button == null) return;

            Option toRemove = button.DataContext as Option;
            if (toRemove == null) return;

            cssClass.CustomProps.Remove(toRemove);
        }

        private void OnPropNameEditFinished(object sender, EditFinishedEventArgs e)
        {
            // Only an uncancelled edit ended with Enter advances to the value field. Other ways of
            // finishing leave editing there.
            if (!e.Cancelled && e.FinishedWithEnter)
            {
                EditableTextBlock textBlock = sender as EditableTextBlock;
                if (textBlock == null) return;

                Option toEdit = textBlock.DataContext as Option;
                if (toEdit == null) return;

                EditProperty(toEdit, 1);
            }
        }

        private void OnChangeColor(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button == null) return;

            CssClass cssClass = button.DataContext as CssClass;
            if (cssClass == null) return;

            var colorDialog = new System.Windows.Forms.ColorDialog();
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Both colour buttons share this handler, and any button other than foreColor sets
                // the background.
                if (button == this.foreColor)
                {
                    // FromRgb builds an opaque colour from the dialog's red, green and blue
                    // channels.
                    cssClass.Foreground = System.Windows.Media.Color.FromRgb(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                }
                else
                {
                    cssClass.Background = System.Windows.Media.Color.FromRgb(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                }
            }
        }

        private void OnGenerateCss(object sender, RoutedEventArgs e)
        {
            // Regenerates the text from the current Styles, replacing whatever cssText held.
            this.cssText.Text = CssWindow.GenerateCss(this.Styles);
        }

        private void OnSaveCss(object sender, RoutedEventArgs e)
        {
            // Closes the window and makes ShowDialog return true.
            this.DialogResult = true;
        }

        /// <summary>
        /// Writes one rule per class in list order. A declaration is emitted only when it differs
        /// from its default: an empty font name, size 0, black text or a white background. For
        /// example, a class "title" with FontSize 14, Foreground (255,0,0) and Bold produces
        /// ".title {", then "font-size: 14px;", "color: #FF0000;" and "font-weight: bold;", then
        /// "}". A blank line follows because "}\n" is passed to AppendLine.
        /// </summary>
        public static string GenerateCss(StylesList styles)
        {
            StringBuilder result = new StringBuilder();
            foreach (CssClass cssClass in styles)
            {
                // A class named "body" becomes a bare element selector, and any other name gets a
                // leading dot. Doubled braces emit a literal "{" in the format string.
                result.AppendFormat(cssClass.Name == "body" ? "{0} {{\n" : ".{0} {{\n", cssClass.Name);

                if (!string.IsNullOrWhiteSpace(cssClass.FontName)) result.AppendFormat("\tfont-family: {0};\n", cssClass.FontName);
                if (cssClass.FontSize != 0) result.AppendFormat("\tfont-size: {0}px;\n", cssClass.FontSize);

                // X2 prints each channel as two uppercase hex digits, so (255,128,0) becomes
                // #FF8000. Alpha is not written.
                if (cssClass.Foreground != Colors.Black) result.AppendFormat("\tcolor: #{0:X2}{1:X2}{2:X2};\n", cssClass.Foreground.R, cssClass.Foreground.G, cssClass.Foreground.B);
                if (cssClass.Background != Colors.White) result.AppendFormat("\tbackground: #{0:X2}{1:X2}{2:X2};\n", cssClass.Background.R, cssClass.Background.G, cssClass.Background.B);

                if (cssClass.Bold) result.AppendLine("\tfont-weight: bold;");
                if (cssClass.Italic) result.AppendLine("\tfont-style: italic;");
                if (cssClass.Underlined) result.AppendLine("\ttext-decoration: underline;");

                foreach (Option prop in cssClass.CustomProps)
                {
                    // Custom properties are written as entered, after the built-in declarations.
                    result.AppendFormat("\t{0}: {1};\n", prop.Name, prop.Value);
                }

                result.AppendLine("}\n");
            }

            return result.ToString();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                // Raised only when a handler is attached, since the event is null otherwise.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
