using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading;
using CalnoVel.Managers;
using CalnoVel.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RestSharp;

namespace CalnoVel.Helpers
{
    /// <summary>
    /// Waits for answers from the relay, asked with basic credentials over RestRequestManager.
    /// </summary>
    public static class RestHelper
    {
        /// <summary>
        /// The relay's JSON answer for the saved user, its objects readable as dynamic members and
        /// its arrays as lists; null when the request fails.
        /// </summary>
        public static dynamic GetRelayData(Method method, string resource, string body)
        {
            return GetRelayData(Settings.Default.UserName, ProtectedStorageHelper.Password, method, resource, body);
        }

        public static bool AreValidCreds(string user, string pass)
        {
            return GetRelayData(user, pass, Method.POST, "sessions", "{\"session\":{}}") != null;
        }

        private static dynamic GetRelayData(string user, string pass, Method method, string resource, string body)
        {
            string content = null;
            using (var done = new ManualResetEvent(false))
            {
                // Basic auth is read when the request is built, so it is unset again at once.
                RestRequestManager.Instance.SetBasicAuthCredentials(user, pass);
                // The manager's default address is the relay's.
                RestRequestManager.Instance.Execute(
                    resourceUrl: resource,
                    method: GetRequestMethod(method),
                    headers: null,
                    urlSegmentParameters: null,
                    requestBodyType: RestRequestManager.REQUEST_TYPE_JSON,
                    requestBody: string.IsNullOrEmpty(body) ? null : body,
                    success: ret =>
                    {
                        content = ret;
                        done.Set();
                    },
                    failure: (code, message) => done.Set());
                RestRequestManager.Instance.UnsetBasicAuthCredentials();
                done.WaitOne();
            }

            if (content == null)
            {
                return null;
            }
            var converter = new ExpandoObjectConverter();
            return content.TrimStart().StartsWith("[")
                ? (dynamic)JsonConvert.DeserializeObject<List<ExpandoObject>>(content, converter)
                : JsonConvert.DeserializeObject<ExpandoObject>(content, converter);
        }

        private static int GetRequestMethod(Method method)
        {
            switch (method)
            {
                case Method.GET:
                    return RestRequestManager.GET;
                case Method.POST:
                    return RestRequestManager.POST;
                case Method.DELETE:
                    return RestRequestManager.DELETE;
                default:
                    throw new ArgumentException("Unknown relay request type : " + method);
            }
        }
    }
}
