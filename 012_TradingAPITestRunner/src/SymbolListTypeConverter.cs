/*
 * Gives an array of test symbols a one-line string form for display by joining each symbol's
 * original user input with "; ". For example, symbols entered as A and B show as "A; B".
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace TradingAPITestRunner
{
    public class SymbolListTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof (string) && value is TestSymbol[])
            {
                var symbols = (TestSymbol[])value;
                return string.Join("; ", symbols.Select(Item => Item.UserInput.OriginalUserInput));
            }
            
            // Anything else is returned unchanged rather than converted.
            return value;
        }
    }
}
