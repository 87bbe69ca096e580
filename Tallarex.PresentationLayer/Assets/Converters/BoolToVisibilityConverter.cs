/*
 * Maps bool to Visibility for WPF bindings and back; any other value type makes either direction
 * throw NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Tallarex.PresentationLayer.Assets.Converters
{
     /// <summary>
        /// Converts bool to visibility
        /// </summary>
        [ValueConversion(typeof(Boolean), typeof(Visibility))]
        public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibilityCollapsed = Visibility.Collapsed;

            // The converter parameter "hidden" (an exact, case-sensitive match of its string form)
            // makes false map to Hidden, which keeps layout space, instead of Collapsed.
            if (parameter != null && parameter.ToString() == "hidden")
            {
                visibilityCollapsed = Visibility.Hidden;
            }

            // A null value fails this test and throws.
            if (value is bool)
            {
                return (bool)value == true ? Visibility.Visible : visibilityCollapsed;
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The parameter is ignored here: Visible gives true, Collapsed gives false, and Hidden
        /// throws even when the forward conversion produced it.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Visibility)
            {
                Visibility visibility = (Visibility)value;

                switch (visibility)
                {
                    case Visibility.Visible:
                        return true;
                    case Visibility.Collapsed:
                        return false;
                    default:
                        throw new NotSupportedException();
                }
            }
            else
            {
                throw new NotSupportedException();
            }
        }
    }
}
