/*
 * A JSON value (object, array, string, number or bool) built by JsonMapper.ToObject or by hand
 * through its indexers; its members come from LitJson's JsonData, every node of a parsed tree is a
 * ValneLix JsonData.
 */
using System;
using System.Collections;

namespace ValneLix
{
    public class JsonData : LitJson.JsonData, IJsonWrapper
    {
        /// <summary>
        /// The member under key converted to T, or defaultValue when this is no object or has no
        /// such key.
        /// </summary>
        public T TryGet<T>(string key, T defaultValue)
        {
            if (!IsObject || !((IDictionary)this).Contains(key))
            {
                return defaultValue;
            }
            LitJson.JsonData value = this[key];
            if (value is T)
            {
                return (T)(object)value;
            }
            if (value == null)
            {
                return defaultValue;
            }
            object raw = value.IsString ? (string)value : value.IsInt ? (int)value : value.IsLong ? (long)value
                : value.IsDouble ? (double)value : value.IsBoolean ? (object)(bool)value : value.ToJson();
            return (T)Convert.ChangeType(raw, typeof(T));
        }
    }
}
