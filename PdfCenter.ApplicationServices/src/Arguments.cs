/*
 * A dictionary of command-line keys to string values with typed getters. The getters return a
 * default instead of throwing when a key is missing or its value cannot be parsed. Lookups use the
 * dictionary's default string comparer, so keys are case-sensitive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PdfCenter.ApplicationServices
{
    public class Arguments : System.Collections.Generic.Dictionary<string, string>
    {
        public string Get(string key, string defaultValue = "")
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }
            
            return this[key];
        }

        /// <summary>
        /// Splits the value on separator. A missing key or an empty value gives an empty list, and
        /// empty pieces are kept, so a,,b gives a, an empty string and b.
        /// </summary>
        public List<string> Get(string key, char separator)
        {
            string valueString = Get(key);
            List<string> result = new List<string>();
            if (valueString.Equals(""))
            {
                return result;
            }
            if (valueString.Contains(separator))
            {
                foreach (string splitItem in valueString.Split(separator))
                {
                    result.Add(splitItem);
                }
            }
            else
            {
                result.Add(valueString);
            }
            return result;
        }

        public bool GetBoolean(string key, bool defaultValue = false)
        {
            if (!ContainsKey(key))
                return defaultValue;
            // Any value other than true in some letter case, such as yes or 1, gives false;
            // defaultValue is used only when the key is absent.
            return this[key].ToLowerInvariant().Equals(bool.TrueString.ToLowerInvariant());
        }

        public DateTime? GetDateTime(string key, string format)
        {
            if (!ContainsKey(key))
                return null;

            DateTime result;
            // The value must match format exactly under the invariant culture; a value that does
            // not match gives null, as does a missing key.
            if(DateTime.TryParseExact(this[key], format, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }

            return null;
        }

        public DateTime GetDateTime(string key, string format, DateTime defaultValue)
        {
            return GetDateTime(key, format) ?? defaultValue;
        }

        /// <summary>
        /// Converts a duration with an optional suffix d, h, m or s, in either letter case, into
        /// seconds. For example 2h gives 2*60*60 = 7200, and 90 gives 90. Text that int.Parse
        /// rejects, such as 1.5h, returns defaultValue.
        /// </summary>
        public int GetTimespan(string key, int defaultValue = -1)
        {
            if (!ContainsKey(key))
                return defaultValue;
            var value = this[key];
            try
            {
                if (value.ToLower().EndsWith("d"))
                {
                    // Multiplication is checked, so a large day count such as "30000d" throws and
                    // gives defaultValue.
                    return checked(int.Parse(value.Substring(0, value.Length - 1)) *60 * 60 * 24);
                }
                if (value.ToLower().EndsWith("h"))
                {
                    return checked(int.Parse(value.Substring(0, value.Length - 1)) * 60 * 60);
                }
                if (value.ToLower().EndsWith("m"))
                {
                    return checked(int.Parse(value.Substring(0, value.Length - 1)) * 60);
                }
                if (value.ToLower().EndsWith("s"))
                {
                    // This branch has no multiplication, so only int.Parse can fail here; 45S
                    // gives 45.
                    return int.Parse(value.Substring(0, value.Length - 1));
                }
                return int.Parse(value);
            }
            catch { }

            // Reached only through the catch, for example for 12x, for an empty value, or for a
            // lone suffix such as d, which leaves an empty string to parse.
            return defaultValue;
        }
    }
}
