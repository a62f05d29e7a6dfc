/*
 * Turns an OutlineStyle binding value into the dash array of the matching dash style, for one-way
 * bindings only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ZenreLio.Worlds.Tools {
  public class OutlineStyleToDashArrayConverter : IValueConverter {
    #region IValueConverter Members

    public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
      // Any other value, including null, yields UnsetValue so the binding falls back to its
      // fallback or default value.
      if (value is OutlineStyle) {
        return LocationHelper.OutlineStyleToDashStyle((OutlineStyle)value).Dashes;
      } else { return DependencyProperty.UnsetValue; }
    }

    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
      throw new NotSupportedException();
    }

    #endregion
  }
}
