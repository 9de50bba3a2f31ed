using System.Collections.Generic;
using CalnoVel.Models.Attributes;

namespace CalnoVel.Models.Serialization
{
    /// <summary>
    /// Turns models into request bodies and URL parameters, and replies back into models.
    /// </summary>
    public interface IEvmevoSerialization
    {
        string ToWire(EvmevoModel model);
        T FromWire<T>(string json);
        IList<T> ListFromWire<T>(string json);
        IDictionary<string, object> ExpandURLParameterBindings<T>(T model);
        ResourceInfo GetResourceInfo<T>();
    }
}
