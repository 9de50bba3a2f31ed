using System;
using System.Collections;
using System.Reflection;
using LitJson;
using CalnoVel.Models.Attributes;

namespace CalnoVel.Models.Serialization
{
    /// <summary>
    /// Writes a model as JSON from its SerializeTo attributes, the reverse of
    /// EvmevoJsonDeserializer. Nested models and lists are written in place; null values are left
    /// out.
    /// </summary>
    public static class EvmevoJsonSerializer
    {
        public static string Serialize(EvmevoModel model)
        {
            return Write(model).ToJson();
        }

        private static JsonData Write(object value)
        {
            if (value is EvmevoModel)
            {
                var data = new JsonData();
                data.SetJsonType(JsonType.Object);
                foreach (PropertyInfo prop in value.GetType().GetProperties())
                {
                    var attr = (SerializeTo)Attribute.GetCustomAttribute(prop, typeof(SerializeTo));
                    object propValue = (attr != null) ? prop.GetValue(value, null) : null;
                    if (propValue != null)
                    {
                        data[attr.Key] = Write(propValue);
                    }
                }
                return data;
            }

            if (value is IList)
            {
                var array = new JsonData();
                array.SetJsonType(JsonType.Array);
                foreach (object item in (IList)value)
                {
                    array.Add(Write(item));
                }
                return array;
            }

            return new JsonData(value);
        }
    }
}
