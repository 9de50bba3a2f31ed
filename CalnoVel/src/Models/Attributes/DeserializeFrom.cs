using System;
using LitJson;

namespace CalnoVel.Models.Attributes
{
    /// <summary>
    /// Names the JSON key path a property is read from. "/Session/Profile" walks Session, then
    /// Profile; a plain "id" reads one key. Convert may reshape the value found there.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DeserializeFrom : System.Attribute
    {
        public DeserializeFrom(string keyPath)
        {
            KeyPathComponents = keyPath.Split('/');
        }

        public string[] KeyPathComponents { get; private set; }

        public virtual JsonData Convert(JsonData value)
        {
            return value;
        }
    }

    /// <summary>
    /// Reads the value as a string, so a numeric id such as 42 becomes "42".
    /// </summary>
    public class StringDeserializeFrom : DeserializeFrom
    {
        public StringDeserializeFrom(string keyPath)
            : base(keyPath)
        {
        }

        public override JsonData Convert(JsonData value)
        {
            return value.IsString ? value : new JsonData(value.ToString());
        }
    }
}
