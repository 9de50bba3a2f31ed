using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Runtime.Serialization;
using LitJson;
using CalnoVel.Models.Attributes;

namespace CalnoVel.Models.Serialization {
    /// <summary>
    /// Deserializes JSON into a Model. Used in spots where we cannot simply use JsonConvert.Deserialize from Newtonsoft.JSON or
    /// the DataContractSerializer, but still need more manual control over the deserializer. Ultimately, this class allows us
    /// to deserialize JSON returned from Heimdall to Models.
    /// </summary>
    public class EvmevoJsonDeserializer {
        /// <summary>
        /// Deserializes from a blob of JSON to a Model object. The type of this model is identified
        /// via either itself or its dynamicKey if it is a dynamic model. Blob here is a string of JSON, and
        /// can either be the result of Response.Text or Response.JSON.
        /// </summary>
        public static object Deserialize(Type type, string blob) {
            // Malformed JSON throws from LitJson here, and nothing below catches it.
            JsonData data = JsonMapper.ToObject(blob);

            // A top-level array comes back as a List of type, boxed as object, not as a
            // EvmevoModel, so callers must cast according to the reply's shape.
            return data.IsArray ? ReadArray(type, data) : ReadEvmevoModel(type, data);
        }

        /// <summary>
        /// Creates an instance of any given EvmevoModel type, accounting for the dynamicKey and dynamicAssembly
        /// which specify that a model type may switch based on resulting JSON. This type of dynamic model resolution
        /// is necessary for resources like tasks.
        /// </summary>
        private static EvmevoModel CreateInstance(Type type, JsonData data) {
            ResourceInfo rInfo = GetResourceInfoForType(type);
            if (rInfo != null && rInfo.IsDynamic) {
                string klassName;
                try {
                    // Only a missing key is turned into ArgumentException. A key holding a
                    // non-string value fails in the cast and propagates as is.
                    klassName = (string)data[rInfo.DynamicKey];
                } catch(KeyNotFoundException) {
                    throw new System.ArgumentException("Unable to find type in dynamic model via dynamicKey: " +
                        rInfo.DynamicKey + " baseType is " + type);
                }
                // The subtype must sit in the base type's namespace. For example, base A.B.Task
                // with a key value of "Foo" looks up "A.B.Foo".
                klassName = type.Namespace + "." + klassName;
                if(rInfo.DynamicAssembly != null) {
                    // Type.GetType with a bare name searches only the calling assembly and
                    // mscorlib, so models in other assemblies need this qualifier.
                    klassName += "," + rInfo.DynamicAssembly;
                }
                Type t = Type.GetType(klassName);
                if(t == null) {
                    throw new SystemException("Could not find class for " + klassName + ". Could server not be sending right classname in " +
                        rInfo.DynamicKey + " or is the model located in a different assembly? Use DynamicAssembly attribute of ResourceInfo to specify where the dynamic model is defined.");
                }
                type = t;
            }

            // The resolved type needs a public parameterless constructor, and the cast fails if it
            // does not derive from EvmevoModel.
            return (EvmevoModel)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Retrieves ResourceInfo from a EvmevoModel if one exists. 
        /// </summary>
        public static ResourceInfo GetResourceInfoForType(Type t) {
            // inherit is false, so a subclass does not see its base's ResourceInfo. Only the first
            // attribute is used.
            object[] attributes = t.GetCustomAttributes(typeof(ResourceInfo), false);
            if(attributes.Count() == 0) {
                return null;
            }
            return (ResourceInfo)attributes[0];
        }

        /// <summary>
        /// Deserializes JSON array into a List of EvmevoModels of the specified type.
        /// </summary>
        public static object ReadArray(Type listType, JsonData array) {

            // Construct a generic list of type listType
            Type listGenericType = typeof(List<>).MakeGenericType(new Type[] { listType });
            // dynamic lets Add be called without knowing the element type at compile time.
            dynamic list = Activator.CreateInstance(listGenericType);
            
            // The element kind is chosen once from listType, not per item. Element types that are
            // themselves lists or dictionaries fall to ReadPrimitiveValue and throw.
            if (typeof(EvmevoModel).IsAssignableFrom(listType)) {
                foreach(JsonData o in array) {
                    object item = ReadEvmevoModel(listType, o);
                    list.Add((dynamic)item);
                }
            } else {
                foreach(JsonData o in array) {
                    object item = ReadPrimitiveValue(listType, o);
                    list.Add((dynamic)item);
                }
            }
            return list;
        }

        /// <summary>
        /// Deserializes a JsonData into a dictionary of the given type. Keys are
        /// always string, but the vals inside the dictionary must either be EvmevoModels or
        /// one of the primitive EvmevoSerialize encodings.
        /// </summary>
        public static object ReadDictionary(Type dictType, JsonData data) {
            dynamic dictionary = Activator.CreateInstance(dictType);
            // Index 1 is the value type of a two-argument generic. Values are assigned through the
            // indexer, so a key already present is overwritten rather than throwing.
            Type listValType = dictType.GetGenericArguments() [1];
            if(typeof(EvmevoModel).IsAssignableFrom(listValType)) {
                foreach(string k in data.Keys) {
                    object val = ReadEvmevoModel(listValType, data[k]);
                    dictionary[k] = (dynamic)val;
                }
            } else {
                foreach(string k in data.Keys) {
                    object val = ReadPrimitiveValue(listValType, data[k]);
                    dictionary[k] = (dynamic)val;
                }
            }

            return dictionary;
        }

        /// <summary>
        /// All EvmevoModel instances are deserialized with this method.
        /// </summary>
        public static EvmevoModel UpdateEvmevoModel(EvmevoModel instance, JsonData obj) {
            // A null token yields null, not the passed-in instance.
            if(obj == null) {
                return null;
            }

            // Reflect Model and look for Deserialize attributes
            foreach(PropertyInfo prop in instance.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy)) {
                // inherit is true here, unlike the ResourceInfo lookup, so attributes on
                // overridden base properties still apply.
                object[] attrs = prop.GetCustomAttributes(typeof(DeserializeFrom), true);
                if (attrs.Length == 0) {
                    continue;
                }
                // Found attribute
                DeserializeFrom attr = attrs[0] as DeserializeFrom;
                
                // Every path starts again from the root object. Empty components are skipped, so
                // an empty path maps the whole object onto the property.
                JsonData json = obj;

                // Walk through the given keyPathComponents and try to read
                // the specified space
                foreach (String c in attr.KeyPathComponents) {
                    if (String.IsNullOrEmpty (c)) {
                        continue;
                    }

                    // A missing key, or a JSON null along the way, leaves the property at its
                    // current value. An intermediate value that is not an object throws instead.
                    if (!json.Keys.Contains (c)) {
                        json = null;
                        break;
                    }

                    json = json [c];
                }

                if (json == null) {
                    continue;
                }

                // Convert runs after the path walk and before type dispatch, so it can reshape the
                // token into what the property type expects.
                json = attr.Convert(json);

                Type propType = prop.PropertyType;
                
                // Check to see if Property type implements EvmevoModel
                if(typeof(EvmevoModel).IsAssignableFrom(propType)) {
                    // Nested models go through CreateInstance too, so they resolve their own
                    // dynamic subtype.
                    EvmevoModel m = ReadEvmevoModel(propType, json);
                    prop.SetValue(instance, m, null);
                } else if(propType.IsGenericType && propType.GetGenericTypeDefinition() == typeof(List<>)) {
                    // Attribute type is a list, call read array
                    Type listType = propType.GetGenericArguments()[0];
                    prop.SetValue(instance, ReadArray(listType, json), null);
                } else if (propType.IsGenericType && typeof(Dictionary<,>).IsAssignableFrom(propType.GetGenericTypeDefinition())) {
                    prop.SetValue(instance, ReadDictionary(propType, json), null);
                } else {
                    prop.SetValue(instance, ReadPrimitiveValue(propType, json), null);
                }
            }

            return instance;
        }

        // Top level reader for EvmevoModel
        public static EvmevoModel ReadEvmevoModel(Type t, JsonData obj) {
            // The instance is created first so that reflection in UpdateEvmevoModel sees the
            // properties of the resolved dynamic subtype.
            EvmevoModel initial = CreateInstance(t, obj);
            return UpdateEvmevoModel(initial, obj);
        }

        /// <summary>
        /// Deserializes JSON token into a primitive CLR value specified by type.
        /// </summary>
        public static object ReadPrimitiveValue(Type type, JsonData pvalue) {
            // Nullable conversion
            if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)) {
                type = type.GetGenericArguments()[0];
            }

            if(type == typeof(DateTime)) {
                // DateTime.Parse uses the current thread culture.
                return DateTime.Parse((string)pvalue);
            } else if(type == typeof(string)) {
                return (string)pvalue;
            } else if(type == typeof(int)) {
                return (int)pvalue;
            } else if(type == typeof(long)) {
                try {
                    // LitJson keeps values that fit in int as int and larger ones as long. For
                    // example, 5 takes the int path and 3000000000 takes the fallback.
                    return (long)(int)pvalue;
                } catch(Exception) {
                    return (long)pvalue;
                }
            } else if(type == typeof(bool)) {
                return (bool)pvalue;
            } else if(type == typeof(double)) {
                // LitJson keeps a whole number such as 3 as int or long, not as a double.
                return pvalue.IsDouble ? (double)pvalue : (double)(long)pvalue;
            } else if(type == typeof(decimal)) {
                return pvalue.IsDouble ? (decimal)(double)pvalue : (decimal)(long)pvalue;
            } else if (type.IsEnum && pvalue.IsString) {
                // Support enum conversion here for both number and name.
                return Enum.Parse(type, (string)pvalue, true);
            } else if (type.IsEnum && pvalue.IsInt) {
                // Enum.ToObject does not check for a defined member, so 99 yields an undefined
                // enum value.
                return Enum.ToObject(type, (int)pvalue);
            } else {
                throw new System.ArgumentException("Unsupported Primitive Type in Json decoder: " + type.ToString());
            }
        }
    }
}
