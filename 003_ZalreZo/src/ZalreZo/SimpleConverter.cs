using System;
using System.ComponentModel;
using System.Globalization;

namespace ZalreZo
{
    /// <summary>
    /// Class providing converters to specific types for strings
    /// </summary>
    public class SimpleConverter<T> : ExpandableObjectConverter
    {
        /// <summary>
        /// See base
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // T is reported as a target in addition to what the base converter supports.
            if (destinationType == typeof(T))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        /// <summary>
        /// See base
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only instances of T are turned into a string here, through their own ToString, and
            // the culture is not used. Everything else is handled by ExpandableObjectConverter.
            if ((destinationType == typeof(string)) && (value is T))
            {
                return value.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
