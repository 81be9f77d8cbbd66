using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

namespace Galletor.Hunter
{
    /// <summary>
    /// Reading the server's JsonData as the game's own types.
    /// </summary>
    public static class JsonDataExtension
    {
        /// <summary>
        /// The value as T: a string, number or bool as itself (numbers given as text are read,
        /// text is given for any other value), JsonData as it is, and any other type (VOs, arrays,
        /// lists) mapped field by field. Null gives T's default.
        /// </summary>
        public static T GetType<T>(this JsonData data)
        {
            if (data == null)
            {
                return default(T);
            }
            Type type = typeof(T);
            if (type == typeof(JsonData))
            {
                return (T)(object)data;
            }
            if (type == typeof(JsonData[]))
            {
                return (T)(object)data.asList().ToArray();
            }
            if (type == typeof(List<JsonData>))
            {
                return (T)(object)data.asList();
            }
            if (type == typeof(string))
            {
                return (T)(object)(data.IsString ? (string)data : data.ToString());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                object value = scalar(data);
                return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            return JsonMapper.ToObject<T>(data.ToJson());
        }

        /// <summary>
        /// The elements of an array, or the values of an object (the server sends a list with
        /// gaps as an object keyed by index). Null gives an empty list.
        /// </summary>
        public static List<JsonData> asList(this JsonData data)
        {
            List<JsonData> list = new List<JsonData>();
            if (data == null)
            {
                return list;
            }
            if (data.IsArray)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    list.Add(data[i]);
                }
            }
            else if (data.IsObject)
            {
                foreach (string key in data.Keys)
                {
                    list.Add(data[key]);
                }
            }
            return list;
        }

        /// <summary>
        /// The members of an object by key; an empty array (the server's empty object) or null
        /// gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, JsonData> asDict(this JsonData data)
        {
            Dictionary<string, JsonData> dict = new Dictionary<string, JsonData>();
            if (data == null || !data.IsObject)
            {
                return dict;
            }
            foreach (string key in data.Keys)
            {
                dict.Add(key, data[key]);
            }
            return dict;
        }

        /// <summary>
        /// Whether an object has the key; false for null and for anything that is not an object.
        /// </summary>
        public static bool Contains(this JsonData data, string key)
        {
            return data != null && data.IsObject && data.ContainsKey(key);
        }

        private static object scalar(JsonData data)
        {
            if (data.IsInt)
            {
                return (int)data;
            }
            if (data.IsLong)
            {
                return (long)data;
            }
            if (data.IsDouble)
            {
                return (double)data;
            }
            if (data.IsBoolean)
            {
                return (bool)data;
            }
            return data.ToString();
        }
    }
}
