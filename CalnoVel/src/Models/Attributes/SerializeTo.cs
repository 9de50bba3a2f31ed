using System;

namespace CalnoVel.Models.Attributes
{
    /// <summary>
    /// Names the JSON key a property is written to; properties without it are not sent.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class SerializeTo : System.Attribute
    {
        public SerializeTo(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }
}
