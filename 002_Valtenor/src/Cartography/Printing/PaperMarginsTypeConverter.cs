namespace Valtenor.Cartography.Printing
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// Lets paper margins be typed as "left,top,right,bottom" (millimetres, invariant culture):
    /// text is read by PaperMargins.Parse, and the base class writes the margins out through
    /// ToString, which is PaperMargins.SerializeToString.
    /// </summary>
    public class PaperMarginsTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Text with fewer than four values throws, which a property grid shows as an invalid
        /// value, leaving the margins as they were.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            return text != null ? new PaperMargins(text) : base.ConvertFrom(context, culture, value);
        }
    }
}
