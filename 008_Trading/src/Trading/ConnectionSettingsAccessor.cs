/*
 * Turns the public properties a connection settings type declares into one line of name="value"
 * pairs and back. Validation admits only enumeration and IConvertible property types, the ones the
 * other two methods can convert. Deserialize matches pairs, reverses the escaping, converts each
 * text to its property type and assigns results only after parsing. Errors on single properties
 * are swallowed, so bad entries are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiroZa.quaviRel.Trading;
using System.Reflection;
using System.Text.RegularExpressions;
using MiroZa.quaviRel.Trading.Internals;
using MiroZa.quaviRel.Trading.Exceptions;
using System.Globalization;
using Exception = System.Exception;

namespace Trading
{
    internal sealed class ConnectionSettingsAccessor
    {
        /// <summary>
        /// Gets connection settings type for provider <paramref name="provider"/>.
        /// </summary>
        public static Type GetConnectionSettingsType(IPluginMetaInformationProvider provider)
        {
            return PluginMetaInfo.GetConnectionSettingsType(provider);
        }

        /// <summary>
        /// Checks the data type for property read/write ability, data type consistency.
        /// </summary>
        public static void ValidateConnectionSettingsDataType(Type type)
        {
            // DeclaredOnly limits the check to properties the concrete type declares itself;
            // inherited ones are not inspected.
            PropertyInfo[] properties = type.GetProperties(BindingFlags.DeclaredOnly
                | BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty
                | BindingFlags.SetProperty);

            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo pi = properties[i];
                // A property of type List<int>, for example, fails both tests and raises the
                // exception naming it.
                if (!typeof(Enum).IsAssignableFrom(pi.PropertyType) &&
                    !typeof(IConvertible).IsAssignableFrom(pi.PropertyType))
                {
                    throw new AddInLoaderException(string.Format("Connection settings " +
                        "({0}) may contain only types that implement {1} ({2}, {3}, etc.) and enumerations. " +
                        "Erroneous property: {4}.", type.FullName, typeof(IConvertible).FullName, typeof(string).FullName,
                        typeof(int).FullName, pi.Name));
                }
            }
        }

        /// <summary>
        /// Serializes the contents of the object for persistent storage.
        /// </summary>
        public static string Serialize(ConnectionSettings value)
        {
            object v;
            StringBuilder sb = new StringBuilder();
            PropertyInfo[] properties = value.GetType().GetProperties(BindingFlags.DeclaredOnly
                | BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty
                | BindingFlags.SetProperty);

            foreach (var pi in properties)
            {
                v = null;
                try
                {
                    // A throwing getter leaves v null, so that property is silently left out of
                    // the output.
                    v = pi.GetValue(value, null);
                }
                catch (Exception)
                { }

                if (v != null && v is IConvertible)
                {
                    // Invariant culture keeps numbers stable across machines; 1.5 is written as
                    // 1.5, never 1,5.
                    string stringValue = (string)Convert.ChangeType(v, typeof(string), CultureInfo.InvariantCulture);

                    // Escaping & first keeps the quote's replacement from being re-escaped; a"b
                    // becomes a&quote;b, so the quotes around each value stay unambiguous.
                    stringValue = stringValue.Replace("&", "&amp;").Replace("\"", "&quote;");
                    sb.AppendFormat("{0}=\"{1}\" ",
                        pi.Name,
                        stringValue);
                }                
            }

            return sb.ToString();
        }

        /// <summary>
        /// Deserializes this object from persistent storage.
        /// </summary>
        public static void Deserialize(ConnectionSettings result, string value)
        {
            // A null or empty string leaves every property of result unchanged.
            if (!String.IsNullOrEmpty(value))
            {
                // Lazy groups stop at the first =" and the next quote, which escaping keeps out of
                // values; one following space is consumed.
                var pattern = new Regex("(?<name>(.+?)?)\\=\"(?<value>(.*?)?)\"[ ]?");

                Dictionary<PropertyInfo, object> hash = new Dictionary<PropertyInfo, object>();
                string name, text;
                object realValue;

                foreach (Match m in pattern.Matches(value))
                {
                    try
                    {
                        name = m.Groups["name"].Value;

                        text = m.Groups["value"].Value;
                        // Reversing in the opposite order restores the original; a stored
                        // &amp;quote; turns back into the literal text &quote;.
                        text = text.Replace("&quote;", "\"").Replace("&amp;", "&");

                        // Unlike Serialize, this lookup also finds inherited public properties;
                        // unknown names are skipped.
                        PropertyInfo pi = result.GetType().GetProperty(name);

                        if (pi == null)
                        {
                            continue;
                        }

                        Type piType = pi.PropertyType;
                        realValue = null;

                        // Enumerations are tried first so their member names, such as Normal, go
                        // through Enum.Parse.
                        if (typeof(Enum).IsAssignableFrom(piType))
                        {
                            realValue = Enum.Parse(piType, text);
                        }
                        else if (typeof(IConvertible).IsAssignableFrom(piType))
                        {
                            realValue = Convert.ChangeType(text, piType, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            continue;
                        }
                        // A name repeated in the text makes Add throw; the catch drops it, so the
                        // first occurrence wins.
                        hash.Add(pi, realValue);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Assignment waits until every pair is parsed, and each setter failure is ignored
                // on its own.
                foreach (var pair in hash)
                {
                    try
                    {
                        pair.Key.SetValue(result, pair.Value, null);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
