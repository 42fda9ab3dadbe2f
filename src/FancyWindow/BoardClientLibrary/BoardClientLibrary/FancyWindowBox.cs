/*
 * Supplies a content control with bindable title and icon properties, and two WPF value
 * converters. One converter picks a colour or grayscale banner image from the current Actipro
 * theme. The other colours grid cells by their field and record index. Both converters work one
 * way only: ConvertBack throws NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using ActiproSoftware.Windows.Themes;

namespace BoardClientLibrary
{
    public class FancyWindowBox : ContentControl
    {
        /// <summary>
        /// These are registered as dependency properties so that they can be bound and styled. The
        /// wrappers below only forward to GetValue and SetValue, so bindings bypass any logic added
        /// to them.
        /// </summary>
        public static DependencyProperty FancyTitleProperty =
           DependencyProperty.Register("FancyTitle", typeof(string), typeof(FancyWindowBox));

        public static DependencyProperty FancyIconProperty =
           DependencyProperty.Register("FancyIcon", typeof(ImageSource), typeof(FancyWindowBox));



        public string FancyTitle
        {
            get { return (string)GetValue(FancyTitleProperty); }
            set { SetValue(FancyTitleProperty, value); }
        }

        public ImageSource FancyIcon
        {
            get { return (ImageSource)GetValue(FancyIconProperty); }
            set { SetValue(FancyIconProperty, value); }
        }
    }

    public class BannerImageConverter : IValueConverter
    {
        /// <summary>
        /// The value and parameter are ignored, and the result depends only on
        /// ThemeManager.CurrentTheme. No theme, Office2010Blue or Office2007Blue gives the colour
        /// banner, and any other theme gives the grayscale one. A new BitmapImage is created on
        /// every call.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (ThemeManager.CurrentTheme == null
                || ThemeManager.CurrentTheme == CommonThemeName.Office2010Blue.ToString()
                || ThemeManager.CurrentTheme == CommonThemeName.Office2007Blue.ToString())
            {
                return new BitmapImage(new Uri("pack://application:,,,/BoardClientLibrary;component/FancyWindow/BannerHorizontal.png"));
            }
            else //grayscale
            {
                return new BitmapImage(new Uri("pack://application:,,,/BoardClientLibrary;component/FancyWindow/BannerHorizontalGrayScale.png"));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class BackgroundBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            //Get the element fromw hich we are converting
            var cp = (Infragistics.Windows.DataPresenter.CellValuePresenter)value;
            return GetExactBackgroundBrush(cp);
        }

        /// <summary>
        /// Fields 0 to 2 of records 0 to 1, and field 3 of record 1, are LightGray. Fields below 3
        /// from record 2 onwards are LemonChiffon. Field 3 of record 0, or from record 2 onwards,
        /// is LightCyan. Everything else, such as field 4, is White. For example, field 3 of record
        /// 1 matches the first test, so it is LightGray, not LightCyan.
        /// </summary>
        public static System.Windows.Media.Brush GetExactBackgroundBrush(Infragistics.Windows.DataPresenter.CellValuePresenter cp)
        {
            // && binds tighter than ||, so this reads as (fields 0 to 2 and records 0 to 1) or
            // (record 1 and field 3).
            if (cp.Field.Index >= 0 && cp.Field.Index < 3
                && cp.Record.Index >= 0 && cp.Record.Index < 2
                || cp.Record.Index == 1 && cp.Field.Index == 3)
            {
                return Brushes.LightGray;
            }
            else if (cp.Field.Index < 3 && cp.Record.Index >= 2)
            {
                return Brushes.LemonChiffon;
            }
            else if (cp.Field.Index == 3 && (cp.Record.Index >= 2 || cp.Record.Index == 0))
            {
                return Brushes.LightCyan;
            }

            return Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
