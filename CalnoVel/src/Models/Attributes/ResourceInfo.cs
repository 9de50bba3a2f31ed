/*
 * Attribute describing where a class's REST resource lives: which Endpoint supplies the host, the
 * resource path, and named URL parameters whose values are read from an instance by property
 * paths. ResourceHost is looked up from EndpointManager on every read, so it reflects endpoints
 * added by a later Init and is null while the endpoint is unmapped.
 */
using CalnoVel.Managers;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CalnoVel.Models.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ResourceInfo : System.Attribute
    {
        public ResourceInfo(string resourceUrl)
        {
            ResourceURL = resourceUrl;
            DynamicKey = "klass"; //default value to hold klass name in dynamic path
        }

        public System.Uri ResourceHost
        {
            get { return EndpointManager.Instance.GetUri(ServiceEndpoint); }
        }

        public Endpoint ServiceEndpoint { get; set; }
        public string RemoteType { get; set; }
        public string ResourceURL { get; set; }
        public string[] URLParameterBindings { get; set; }
        public bool IsDynamic { get; set; }
        public string DynamicKey { get; set; }
        public string DynamicAssembly { get; set; }

        public IDictionary<string, object> ExpandParameterBindings(object instance)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (URLParameterBindings == null)
            {
                return result;
            }

            // The bindings array is read as consecutive pairs and must hold an even count: a name,
            // then a dot path. For { "id", "Owner.Id" } the result maps id to instance.Owner.Id; a
            // repeated name keeps the last value.
            for (int i = 0; i < URLParameterBindings.Length; i += 2)
            {
                result[URLParameterBindings[i]] = ReflectOnPath(instance, URLParameterBindings[i + 1]);
            }

            return result;
        }

        // Uses reflection to evaluate a dot separated path of properties against an instance.
        private static object ReflectOnPath(object o, String path)
        {
            object root = o;
            string[] components = path.Split('.');

            foreach (string component in components)
            {
                // GetProperty(name) finds only public properties, and a missing one or a null
                // value at any step, including the last, throws ArgumentException.
                if (root.GetType().GetProperty(component) == null)
                {
                    throw new ArgumentException("Bad url parameter binding. No such property: " + component + " in path: " + path);
                }
                else
                {
                    root = root.GetType().GetProperty(component).GetValue(root, null);
                    if (root == null)
                    {
                        throw new ArgumentException("Bad url parameter binding. Null valued component: " + component + " in path: " + path);
                    }
                }
            }
            return root;
        }
    }
}
