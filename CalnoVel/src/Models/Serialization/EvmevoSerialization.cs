/*
 * Thin facade over the custom JSON serializer and deserializer, shared through Instance via the
 * serialization interface. It also resolves a model type's resource metadata and expands its URL
 * bindings, refusing types that have none.
 */
using System;
using System.Collections.Generic;
using CalnoVel.Models;
using CalnoVel.Models.Attributes;

namespace CalnoVel.Models.Serialization
{
    class EvmevoSerialization : IEvmevoSerialization
    {
        public static IEvmevoSerialization Instance = new EvmevoSerialization();

        public string ToWire(EvmevoModel model)
        {
            return EvmevoJsonSerializer.Serialize(model);
        }

        public T FromWire<T>(string json)
        {
            // The cast throws if the deserializer returns something other than T.
            return (T)RawFromWire(typeof(T), json);
        }

        public IList<T> ListFromWire<T>(string json)
        {
            return (IList<T>)RawFromWire(typeof(T), json);
        }

        public object RawFromWire(Type t, string json)
        {
            return EvmevoJsonDeserializer.Deserialize(t, json);
        }

        public IDictionary<string, object> ExpandURLParameterBindings<T>(T model)
        {
            return GetResourceInfo<T>().ExpandParameterBindings(model);
        }

        /// <summary>
        /// Throws ArgumentException for a type lacking resource info, so ExpandURLParameterBindings
        /// fails the same way.
        /// </summary>
        public ResourceInfo GetResourceInfo<T>()
        {
            var ri = EvmevoJsonDeserializer.GetResourceInfoForType(typeof(T));
            if (ri == null)
            {
                throw new ArgumentException("This model is unusable by EvmevoJsonRepository. No resource info on class: " +
                                                    typeof(T));
            }
            return ri;
        }
    }
}
