/*
 * Holds one named style: font name and size, text and background colors, bold, italic and
 * underline flags, and an OptionsList of custom properties. Every setter stores its value and then
 * raises PropertyChanged with the property's own name, so bound views refresh. A new instance
 * starts with an empty name and font, size zero, black on white, no decorations and an empty list.
 */
namespace FormGen
{
    using System.ComponentModel;
    using System.Windows.Media;

    public class CssClass : INotifyPropertyChanged
    {
        private string _name = string.Empty;
        private string _fontName = string.Empty;
        private int _fontSize;
        private Color _foreground = Colors.Black;
        private Color _background = Colors.White;
        private bool _bold;
        private bool _italic;
        private bool _underlined;
        private OptionsList _customProps = new OptionsList();

        public string Name
        {
            get { return _name; }
            // Setters raise the event even when the value is unchanged, and string setters accept
            // null.
            set { _name = value; NotifyPropertyChanged("Name"); }
        }

        public string FontName
        {
            get { return _fontName; }
            set { _fontName = value; NotifyPropertyChanged("FontName"); }
        }

        public int FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; NotifyPropertyChanged("FontSize"); }
        }

        public Color Foreground
        {
            get { return _foreground; }
            set { _foreground = value; NotifyPropertyChanged("Foreground"); }
        }

        public Color Background
        {
            get { return _background; }
            set { _background = value; NotifyPropertyChanged("Background"); }
        }

        public bool Bold
        {
            get { return _bold; }
            set { _bold = value; NotifyPropertyChanged("Bold"); }
        }

        public bool Italic
        {
            get { return _italic; }
            set { _italic = value; NotifyPropertyChanged("Italic"); }
        }

        public bool Underlined
        {
            get { return _underlined; }
            set { _underlined = value; NotifyPropertyChanged("Underlined"); }
        }

        public OptionsList CustomProps
        {
            get { return _customProps; }
            // Null is replaced by a new empty list, so readers never get a null CustomProps. The
            // event still fires, and bindings see a different instance.
            set { _customProps = value == null ? new OptionsList() : value; NotifyPropertyChanged("CustomProps"); }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises nothing when no handler is attached. The name passed must match a property name
        /// for bindings to pick up the change.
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
