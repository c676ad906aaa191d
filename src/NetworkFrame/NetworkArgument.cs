/*
 * The parameters of one request, sent as form fields in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetworkFrame
{
    /// <summary>
    /// Keeps request parameters as key and string pairs in a list, so ToForm writes them in the
    /// order they were added; each value is turned into a string when it is added.
    /// </summary>
    public class NetworkArgument
    {
        private List<KeyValuePair<string, string>> mParams = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Always appends, so the same key added twice is sent twice; AddOrSetParam and the indexer
        /// replace instead.
        /// </summary>
        public void AddParam(string key, object value)
        {
            mParams.Add(new KeyValuePair<string, string>(key, Convert.ToString(value)));
        }

        public void AddOrSetParam(string key, string value)
        {
            // Only the first pair with this key is replaced, so later duplicates made by AddParam
            // stay.
            int index = mParams.FindIndex(p => p.Key == key);
            if (index < 0)
            {
                AddParam(key, value);
            }
            else
            {
                mParams[index] = new KeyValuePair<string, string>(key, value);
            }
        }

        public string this[string key]
        {
            set { AddOrSetParam(key, value); }
        }

        public string ToForm()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in mParams)
            {
                if (sb.Length > 0)
                {
                    sb.Append('&');
                }
                // Keys and values are percent-escaped and a null value is sent as empty, e.g. key
                // "a b" with value "x&y" gives a%20b=x%26y.
                sb.Append(Uri.EscapeDataString(p.Key)).Append('=').Append(Uri.EscapeDataString(p.Value ?? string.Empty));
            }
            return sb.ToString();
        }
    }
}
