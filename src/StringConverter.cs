/*
 * WPF value converter that turns a list of comma-separated lines into a list of their seventh
 * fields, and turns text back into a DateTime.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;


namespace WpfLindenmayerSystemCS
{
    public class StringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<string> lines = (List<string>)value;
            // Null yields the text "NA" rather than a list; a non-null value of another type fails
            // the cast above.
            if (lines == null)
            {
                return "NA";
            }
            List<string> result = new System.Collections.Generic.List<string>();
            foreach (var item in lines)
            {
                // Index 6 is the seventh field; a line with fewer than seven fields throws.
                result.Add(item.Split(new string[] { "," }, StringSplitOptions.None)[6]);
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String strDate = value.ToString();
            DateTime datevalue;

            // Parsing uses the current culture, not the culture argument; unparseable text returns
            // UnsetValue so the binding leaves the source unchanged.
            if (DateTime.TryParse(strDate, out datevalue))
            {
                return datevalue;
            }

            return System.Windows.DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
