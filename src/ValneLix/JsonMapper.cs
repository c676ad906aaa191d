/*
 * The program's JSON mapper: one shared instance that turns objects into JSON text and JSON text
 * into objects or into a JsonData tree; the reading and mapping are handed on to LitJson.
 */
using System;

namespace ValneLix
{
    public class JsonMapper
    {
        public static readonly JsonMapper Instance = new JsonMapper();

        public string ToJson(object obj)
        {
            return LitJson.JsonMapper.ToJson(obj);
        }

        public JsonData ToObject(string json)
        {
            return (JsonData)LitJson.JsonMapper.ToWrapper(delegate { return new JsonData(); }, json);
        }

        public T ToObject<T>(string json)
        {
            return LitJson.JsonMapper.ToObject<T>(json);
        }

        public object ToObject(string json, Type type)
        {
            return LitJson.JsonMapper.ToObject(json, type);
        }
    }
}
