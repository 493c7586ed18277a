/*
 * Bindable list of styles. AddDefaultStyles appends a style named after each PredefinedStyles
 * value and does not skip names already present.
 */
namespace FormGen
{
    using System;
    using System.Collections.ObjectModel;

    public class StylesList : ObservableCollection<CssClass>
    {
        public void AddDefaultStyles()
        {
            foreach (PredefinedStyles style in Enum.GetValues(typeof(PredefinedStyles)))
            {
                this.Add(new CssClass() { Name = style.ToString() });
            }
        }
    }
}
