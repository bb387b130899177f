// Stand-in for the JsonNode reader used beside MiniJSON (Parse, [key], foreach, Get<T>), on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace MiniJSON
{
    /// <summary>
    /// One value of a parsed JSON text: an object, an array or a plain value.
    /// </summary>
    public class JsonNode : IEnumerable<JsonNode>
    {
        readonly object value;

        JsonNode(object value)
        {
            this.value = value;
        }

        public static JsonNode Parse(string json)
        {
            return new JsonNode(Json.Deserialize(json));
        }

        /// <summary>The member of an object by name; a missing member throws.</summary>
        public JsonNode this[string key]
        {
            get
            {
                var dict = value as Dictionary<string, object>;
                if (dict == null)
                    throw new InvalidOperationException("JsonNode is not an object; no member \"" + key + "\".");
                return new JsonNode(dict[key]);
            }
        }

        /// <summary>The items of an array, or the member values of an object.</summary>
        public IEnumerator<JsonNode> GetEnumerator()
        {
            var list = value as List<object>;
            if (list != null)
            {
                foreach (object item in list)
                    yield return new JsonNode(item);
                yield break;
            }
            var dict = value as Dictionary<string, object>;
            if (dict != null)
            {
                foreach (object item in dict.Values)
                    yield return new JsonNode(item);
                yield break;
            }
            throw new InvalidOperationException("JsonNode is neither an array nor an object.");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>The value converted to T (int, long, float, double, string, bool ...).</summary>
        public T Get<T>()
        {
            if (value == null)
                return default(T);
            if (value is T t)
                return t;
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
