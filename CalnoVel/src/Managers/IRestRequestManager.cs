/*
 * Contract for sending HTTP requests that report back through callbacks rather than return values:
 * the success action gets the response text, and the failure action gets an int code and text. A
 * request is addressed either by a resource URL string or by a host Uri plus context root. It
 * carries either parameter maps or a raw body whose format an int body type selects. Basic
 * credentials and an auth token are set and unset separately, and cookies are exposed through a
 * CookieContainer next to ClearCookies.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Web;
using System.Security.Authentication;
using System.Net;
using System.Windows;
using Newtonsoft.Json;

using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Deserializers;
using Newtonsoft.Json.Linq;

namespace CalnoVel.Managers
{
    public interface IRestRequestManager
    {
        void SetBasicAuthCredentials(string userName, string password);
        void UnsetBasicAuthCredentials();
        void SetAuthToken(string token);
        void UnsetAuthToken();
        /// <summary>
        /// The HTTP method is passed as an int code rather than an enum, and headers are plain
        /// string pairs while parameter values are dynamic.
        /// </summary>
        void Execute(string resourceUrl, int method, IDictionary<string, string> headers,
                     IDictionary<string, dynamic> urlSegmentParameters, IDictionary<string, dynamic> httpParams,
                     Action<string> success, Action<int, string> failure);
        void Execute(Uri hostname, string contextRoot, int method, IDictionary<string, string> headers,
                     IDictionary<string, dynamic> uriParams, IDictionary<string, dynamic> queryParams,
                     Action<string> ok, Action<int, string> error);
        /// <summary>
        /// These overloads send the body raw (postParams here), with requestBodyType choosing its
        /// format, instead of using the httpParams map.
        /// </summary>
        void Execute(string resourceUrl, int method, IDictionary<string, string> headers,
                     IDictionary<string, dynamic> urlSegmentParameters, int requestBodyType, string requestBody,
                     Action<string> success, Action<int, string> failure);
        /// <summary>
        /// Unlike the other raw-body overload, this one puts the callbacks before requestBodyType
        /// and defaults it to the JSON constant, so callers may leave it out.
        /// </summary>
        void Execute(Uri hostname, string contextRoot, int method, IDictionary<string, string> headers,
                     IDictionary<string, dynamic> uriParams, string postParams,
                     Action<string> ok, Action<int, string> error, int requestBodyType = RestRequestManager.REQUEST_TYPE_JSON);
        /// <summary>
        /// Takes only the URL, method and callbacks, with no headers or parameters.
        /// </summary>
        void ExecuteDirect(string resourceUrl, int method, Action<string> success, Action<int, string> failure);
        void ClearCookies();
        CookieContainer CookieContainer { get; }
        string AuthToken { get; }
    }
}
