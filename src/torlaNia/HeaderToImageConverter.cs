/*
 * Picks one of two packaged button images from a bound value: a non-empty string gives the pressed
 * image, anything else gives the normal one. Conversion is one-way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace torlaNia
{
    [ValueConversion(typeof(string), typeof(bool))]
    public class HeaderToImageConverter : IValueConverter
    {
        /// <summary>
        /// Fills the shared Instance once, so it can be used as a converter without creating a new
        /// one each time.
        /// </summary>
        static HeaderToImageConverter()
        {
            Instance = new HeaderToImageConverter();
        }

        public static HeaderToImageConverter Instance;
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value yields null, so no image is shown.
            if (value == null) return null;
            // A non-string value casts to null and counts as empty, so it falls through to the
            // normal image, as "" does.
            if (!string.IsNullOrEmpty(value as string))
            {
                Uri pressedUri = new Uri("/Viewlist;component/Images/Addr1Pressed.png", UriKind.Relative);
                // BitmapImage create of pressed Address-Button Image
                return new BitmapImage(pressedUri);
            }
            Uri normalUri = new Uri("/Viewlist;component/Images/Addr1Normal.png", UriKind.Relative);
            return new BitmapImage(normalUri);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Two-way binding through this converter throws NotSupportedException.
            throw new NotSupportedException("this value cannot be converted");
        }
 
        #endregion
    }
}
