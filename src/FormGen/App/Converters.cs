/*
 * WPF value converters that turn bound values into display text, a boolean flag or a visibility
 * for the form designer's views. The enum converter looks up the field of the value's type named
 * by the value's ToString text and prefers that field's first Description attribute. The error
 * converter joins a validation error collection into one multi-line string. Each converter works
 * one way only, and every ConvertBack throws, so bindings that use them have to stay one-way.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Controls;

namespace FormGen
{
    [ValueConversion(typeof(object), typeof(string))]
    public class EnumToDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)       
        {
            if (value != null)
            {
                // GetField by the ToString text finds only named members. A null value, or a value
                // whose text names no field, skips to the String.Empty return below.
                FieldInfo fi = value.GetType().GetField(value.ToString());

                if (fi != null)
                {
                    DescriptionAttribute[] attribs = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    // A missing or empty description falls back to the member name. For a member
                    // Email with [Description("E-mail address")] the result is "E-mail address";
                    // without the attribute it is "Email".
                    return ((attribs.Length > 0) && (!String.IsNullOrEmpty(attribs[0].Description))) ?  attribs[0].Description : value.ToString();
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Any update from the target back to the source raises this exception, so two-way bindings
        /// through this converter fail.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception("Cant convert back");
        }
    }

    [ValueConversion(typeof(ValidationError), typeof(string))]
    public class ValidationErrorToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is the collection type that WPF's Validation.Errors exposes. Any other input,
            // null included, yields null, so no error text is shown.
            var errors = value as System.Collections.ObjectModel.ReadOnlyObservableCollection<ValidationError>;
            if (errors == null)
            {
                // Do not consider empty errors to be an error
                return null;
            }
            // Concatenate error text
            var errorText = new StringBuilder(1024);
            foreach (ValidationError error in errors)
            {
                // When an error carries an exception with an inner exception, the inner message is
                // used; otherwise ErrorContent's text is used, which is then expected to be
                // non-null.
                if ((error.Exception != null) && (error.Exception.InnerException != null))
                {
                    errorText.AppendLine(error.Exception.InnerException.Message);
                }
                else
                {
                    errorText.AppendLine(error.ErrorContent.ToString());
                }
            }
            // Remove the trailing carriage return and line feed
            if (errorText.Length > 2)
            {
                // AppendLine adds Environment.NewLine, which is two characters on Windows. Errors
                // "A" and "B" build "A\r\nB\r\n" and return "A\r\nB". An empty collection leaves
                // length 0 and returns an empty string.
                errorText.Length -= 2;
            }
            return errorText.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception("Cant convert back");
        }
    }

    [ValueConversion(typeof(FormTypes), typeof(bool))]
    public class FormTypeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is FormTypes))
            {
                return false;
            }

            // Only FormTypes.Custom maps to true. Null or a value of any other type gives false.
            return ((FormTypes)value) == FormTypes.Custom;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception("Cant convert back");
        }
    }

    [ValueConversion(typeof(FieldTypes), typeof(Visibility))]
    public class FieldOptionsToVisibilityConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is FieldTypes))
            {
                return Visibility.Collapsed;
            }

            // These four field types make the bound element visible. Every other FieldTypes value,
            // null, and values of other types collapse it.
            switch((FieldTypes)value)
            {
                case FieldTypes.ComboBox:
                case FieldTypes.Listbox:
                case FieldTypes.CheckBox:
                case FieldTypes.RadioButton:
                    return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception("Cant convert back");
        }
    }
}
