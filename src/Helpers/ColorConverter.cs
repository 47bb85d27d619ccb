/*
 * One-way binding converter that turns an integer mark into a solid colored brush. ConvertBack
 * always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace ENumbers.WP7.Helpers
{
    public class ColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or is not a boxed int.
            var mark = (int)value;
            switch(mark)
            {
                case 1:
                    return new SolidColorBrush(Colors.Green);
                // Marks 0 and 2 share orange. Any mark outside 0 to 3 gets dark gray.
                case 0:
                case 2:
                    return new SolidColorBrush(Colors.Orange);
                case 3:
                    return new SolidColorBrush(Colors.Red);
                default:
                    return new SolidColorBrush(Colors.DarkGray);
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
