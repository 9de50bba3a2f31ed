/*
 * Sends HTTP requests through RestSharp and reports each outcome through success and failure
 * callbacks instead of return values. The public Execute overloads build a fresh client and
 * request, adding the base URL, basic auth, user agent, headers and URL segments, then either
 * query parameters or a body. They hand off to DoExecuteRequest, which wraps the failure callback
 * so that a 401 on any resource other than /tokens triggers a token refresh and a single replay.
 * DoExecuteRequestWithTokenRetry attaches the proxy and the shared cookie jar, runs the request
 * asynchronously and maps the response to an HTTP status or a negative transport code. It then
 * records latency and status as a metrics event. SetAuthToken fills the cookie jar that every
 * request uses.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Net;
using CalnoVel.Helpers;
using CalnoVel.Models;
using CalnoVel.Models.Repositories;
using CalnoVel.Properties;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using Newtonsoft.Json.Linq;
using static System.FormattableString;
using System.Diagnostics;

namespace CalnoVel.Managers
{
    public class RestRequestManager : IRestRequestManager
    {
        /// <summary>
        /// These integer codes map to RestSharp methods only through GetRequestMethod, and any
        /// other value throws there before anything is sent.
        /// </summary>
        public const int METHOD_GET = 1;
        public const int METHOD_POST = 2;
        public const int METHOD_PUT = 3;
        public const int METHOD_DELETE = 4;
        public const int METHOD_PATCH = 5;
        /// <summary>
        /// The short names the repositories use.
        /// </summary>
        public const int GET = METHOD_GET;
        public const int POST = METHOD_POST;
        public const int DELETE = METHOD_DELETE;
        public const int PATCH = METHOD_PATCH;
        /// <summary>
        /// The body overload casts these straight to RestSharp's DataFormat, so they rely on its
        /// Json and Xml values being 0 and 1.
        /// </summary>
        public const int REQUEST_TYPE_JSON = 0;
        public const int REQUEST_TYPE_XML = 1;

        private readonly string tokenCookieName = Settings.Default.TokenCookieName;

        public CookieContainer CookieContainer { get; set; }

        /// <summary>
        /// Creation has no lock. A mock set through SetMock is returned as it is, and in that case
        /// Init and the TLS setting below never run.
        /// </summary>
        private static IRestRequestManager _instance;

        public static IRestRequestManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This is process-wide: it restricts later ServicePointManager connections to
                    // TLS 1.1 or 1.2, and it runs only when the real instance is built.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    _instance = new RestRequestManager()
                        .Init();
                }
                return _instance;
            }
        }

        public static void SetMock(IRestRequestManager mock)
        {
            _instance = mock;
        }

        public static void ResetMock()
        {
            _instance = null;
        }

        /// <summary>
        /// When set, CreateRestClient returns this same object for every request, so the BaseUrl,
        /// proxy and cookies set for one request overwrite those of the previous one on it.
        /// </summary>
        private static IRestClient _mockRestClient;

        public static void SetMockRestClient(IRestClient mock)
        {
            _mockRestClient = mock;
        }

        public static void ResetMockRestClient()
        {
            _mockRestClient = null;
        }

        public RestRequestManager Init()
        {
            // This process-wide setting allows up to 20 concurrent connections per host.
            ServicePointManager.DefaultConnectionLimit = 20;

            // Requests made without an explicit host use the relay URL, and a malformed setting
            // makes this constructor throw out of the Instance getter.
            DefaultUrl = new Uri(Settings.Default.RelayUrl);

            return this;
        }

        public Uri DefaultUrl { get; set; }

        public string AuthToken
        {
            // Reads the token from CredentialsManager on each access, not from the cookie jar.
            get { return CredentialsManager.Instance.GetCredentials().Token; }
        }

        private string _userName;
        private string _password;
        /// <summary>
        /// CreateRequest attaches basic auth only when both values are non-null, and then does so
        /// for every later request until they are unset. ExecuteDirect never uses them.
        /// </summary>
        public void SetBasicAuthCredentials(string userName, string password)
        {
            _userName = userName;
            _password = password;
        }

        public void UnsetBasicAuthCredentials()
        {
            _userName = null;
            _password = null;
        }

        public void SetAuthToken(string token)
        {
            // A new jar replaces the old one, so cookies received from earlier responses are
            // dropped. Each endpoint whose URI is known gets its own token cookie, and endpoints
            // without a URI yet are skipped.
            var container = new CookieContainer();

            Uri uri;
            foreach (Endpoint point in Enum.GetValues(typeof(Endpoint)))
            {
                uri = EndpointManager.Instance.GetUri(point);
                if (uri != null)
                {
                    container.Add(uri, new Cookie()
                    {
                        Name = tokenCookieName,
                        Value = token
                    });
                }
            }

            CookieContainer = container;

            JwtTokenDecoder.LogDecodedToken(LogManager.Instance, token);

            // The credentials object is disposed as soon as SaveCredentials returns.
            using (var credentials = new Credentials(token))
            {
                CredentialsManager.Instance.SaveCredentials(credentials);
            }
            
        }

        public void UnsetAuthToken()
        {
            // Only cookies the jar would send to the relay URL are blanked. Token cookies added
            // for endpoint URIs that do not match it keep their value.
            var jar = CookieContainer;
            if (jar != null)
            {
                var cookies = jar.GetCookies(new Uri(Settings.Default.RelayUrl));
                foreach (Cookie cookie in cookies)
                {
                    if (tokenCookieName.Equals(cookie.Name))
                    {
                        cookie.Value = string.Empty;
                    }
                }
            }
        }

        public void ClearCookies()
        {
            CookieContainer = new CookieContainer();
        }

        /// <summary>
        /// A new client is created for each request unless a mock client is set.
        /// </summary>
        public IRestClient CreateRestClient()
        {
            if (_mockRestClient != null)
            {
                return _mockRestClient;
            }
            return new RestClient();
        }

        /// <summary>
        /// Execute <code>Get</code> and <code>Delete</code> requests.  No request <code>body</code>
        /// </summary>
        public void Execute(string resourceUrl, int method, IDictionary<string, string> headers,
            IDictionary<string, object> urlSegmentParameters, IDictionary<string, object> httpParams,
            Action<string> success, Action<int, string> failure)
        {
            Execute(DefaultUrl, resourceUrl, method, headers, urlSegmentParameters, httpParams, success, failure);
        }

        /// <summary>
        /// Execute <code>Get</code> and <code>Delete</code> requests.  No request <code>body</code>
        /// </summary>
        public void Execute(Uri hostname, string contextRoot, int method, IDictionary<string, string> headers,
            IDictionary<string, object> uriParams, IDictionary<string, object> queryParams,
            Action<string> ok, Action<int, string> error)
        {
            // The order matters: SetupRequest sets the client's BaseUrl before the query
            // parameters are added, and DoExecuteRequest later reads that BaseUrl for proxy lookup
            // and logging.
            var client = CreateRestClient();
            var request = SetupRequest(hostname, client, method, contextRoot, headers, uriParams);
            SetRequestParameters(request, queryParams);
            DoExecuteRequest(client, request, ok, error);
        }

        public void ExecuteDirect(string resourceUrl, int method,
            Action<string> success, Action<int, string> failure)
        {
            var client = CreateRestClient();
            // The direct path uses DefaultUrl and adds no basic auth, extra headers, URL segments
            // or even the Accept header.
            var request = SetupDirectRequest(client, method, resourceUrl);
            DoExecuteRequest(client, request, success, failure);
        }

        public string UserAgent { get { return SystemHelper.Instance.UserAgent; } }

        private IRestRequest SetupDirectRequest(IRestClient client, int method, string resourceUrl)
        {
            client.BaseUrl = DefaultUrl;
            if (UserAgent != null) { client.UserAgent = UserAgent; }            
            var request = new RestRequest(GetRequestMethod(method))
            {
                Resource = resourceUrl
            };
            return request;
        }


        /// <summary>
        /// Execute <code>Post</code> and <code>Put</code> requests (indds requests with a body)
        /// </summary>
        public void Execute(string resourceUrl, int method, IDictionary<string, string> headers,
            IDictionary<string, object> urlSegmentParameters, int requestBodyType, string requestBody,
            Action<string> success, Action<int, string> failure)
        {
            // Note that the arguments are reordered for the overload below, which takes the body
            // type last.
            Execute(DefaultUrl, resourceUrl, method, headers, urlSegmentParameters, requestBody, success, failure, requestBodyType);
        }

        /// <summary>
        /// Execute <code>Post</code> and <code>Put</code> requests (indds requests with a body)
        /// </summary>
        public void Execute(Uri hostname, string contextRoot, int method, IDictionary<string, string> headers,
            IDictionary<string, object> uriParams, string postParams,
            Action<string> ok, Action<int, string> error, int requestBodyType = REQUEST_TYPE_JSON)
        {
            var client = CreateRestClient();
            var request = SetupRequest(hostname, client, method, contextRoot, headers, uriParams);
            // The body type is checked only after the client and request are built, so an invalid
            // value throws synchronously to the caller and nothing is sent.
            if (requestBodyType != REQUEST_TYPE_JSON && requestBodyType != REQUEST_TYPE_XML)
            {
                throw new ArgumentException("Unknown request body type: " + requestBodyType);
            }
            SetRequestBody(request, (DataFormat)requestBodyType, postParams);
            DoExecuteRequest(client, request, ok, error);
        }

        private IRestRequest SetupRequest(Uri url, IRestClient client, int method, string resourceUrl, IDictionary<string, string> headers,
            IDictionary<string, object> urlSegmentParameters)
        {
            client.BaseUrl = url;
            return CreateRequest(client, method, resourceUrl, headers, urlSegmentParameters);
        }

        private IRestRequest CreateRequest(IRestClient client, int method, string resourceUrl, IDictionary<string, string> headers,
            IDictionary<string, object> urlSegmentParameters)
        {
            // The authenticator is set on the fresh client, so credentials from
            // SetBasicAuthCredentials apply only to requests created after that call.
            if (_userName != null && _password != null)
            {
                client.Authenticator = new HttpBasicAuthenticator(_userName, _password);
            }

            if (UserAgent != null) { client.UserAgent = UserAgent; }            
            var request = new RestRequest(GetRequestMethod(method))
            {
                Resource = resourceUrl
            };
            SetRequestHeaders(request, headers);
            SetURLSegmentParameters(request, urlSegmentParameters);

            return request;
        }

        private void DoExecuteRequest(IRestClient client, IRestRequest request, Action<string> success, Action<int, string> failure)
        {
            DoExecuteRequestWithTokenRetry(client, request, success,
                (int statusCode, string content) => 
                {
                    // A 401 from any resource except "/tokens" refreshes the token and replays the
                    // same client and request. The replay receives the caller's own failure
                    // callback, so a second 401 is passed on instead of refreshing again. A 401
                    // from "/tokens" itself goes straight to failure, so a failed refresh cannot
                    // trigger another refresh.
                    if (statusCode == 401 && !string.Equals(request.Resource, "/tokens"))
                    {
                        Token.Refresh(() => DoExecuteRequestWithTokenRetry(client, request, success, failure),
                            (IEvmevoRepositoryError error) => {
                                // When the refresh fails, the caller receives the repository
                                // error's code and message instead of the original 401.
                                failure?.Invoke(error.Code, error.Message);
                            });
                        return;
                    }

                    failure?.Invoke(statusCode, content);
                });
        }


        private void DoExecuteRequestWithTokenRetry(IRestClient client, IRestRequest request, Action<string> success, Action<int, string> failure)
        {
            // A service whose address is not known yet (before sign-in) cannot be reached: a
            // transport error, not an exception that would leave the caller waiting.
            if (client.BaseUrl == null)
            {
                failure(-1, "No address for " + request.Resource);
                return;
            }

            // Get web proxy for the current host
            client.Proxy = ProxyHelper.GetWebProxy(client.BaseUrl);

            // Every request shares this manager's current jar, so cookies set by one response are
            // sent with later requests to matching URIs.
            client.CookieContainer = CookieContainer;

            LogManager.Instance.LogInfo("RestRequestManager: ", request.Method, " ", client.BaseUrl, request.Resource);

            // The measured latency runs from submission until the completion handler starts, so it
            // includes queuing as well as the network round trip.
            var sw = Stopwatch.StartNew();
            // ExecuteAsync returns at once, so the success and failure callbacks run later from
            // inside this handler, after Execute has already returned to its caller.
            client.ExecuteAsync(request, (response, handle) =>
            {
                sw.Stop();
                double latency = sw.Elapsed.TotalMilliseconds;
                // Keeps -1 when no HTTP status arrived, for example a transport error where
                // StatusCode is 0, so the metric shows -1 rather than 0.
                int metricStatusCode = -1;
                String requestid = null;

                try
                {
                    var sb = new StringBuilder();
                    sb.AppendFormat("RestRequestManager: {0} {1}{2} {3} {4} ms",
                        request.Method,
                        client.BaseUrl, request.Resource,
                        (int)response.StatusCode, latency
                        );
                    if (response != null)
                    {
                        foreach(var hdr in response.Headers) {

                            // Headers that are null, have a blank name or have a null value are
                            // skipped entirely.
                            if (hdr == null || String.IsNullOrWhiteSpace(hdr.Name) || hdr.Value == null) continue;
                            var value = hdr.Value.ToString();

                            // If both request-id headers are present, whichever comes later in the
                            // header list wins.
                            if (hdr.Name == "x-amzn-RequestId" || hdr.Name == "x-request-id")
                                requestid = value;
                            
                            // Only the last 64 characters of each value are logged, followed by
                            // the full length. For example, a 200-character value logs characters
                            // 136 to 199 and then "[200]".
                            var startIndex = Math.Max(0, value.Length - 64);
                            
                            sb.AppendFormat("\n{0}:{1}[{2}]", hdr.Name, value.Substring(startIndex), value.Length);
                        }
                    }
                   
                    LogManager.Instance.LogInfo(sb.ToString());
                    int statusCode = (int)response.StatusCode;

                    if (statusCode > 0)
                        metricStatusCode = statusCode;

                    if (response.ResponseStatus == ResponseStatus.Completed)
                    {
                        // Any status from 200 through 300 inclusive goes to success.
                        if (metricStatusCode >= 200 && metricStatusCode <= 300)
                        {
                            success(response.Content);
                        }
                        else
                        {
                            // An exception from the caller's failure callback is logged and
                            // swallowed, so the metrics step below still runs.
                            try
                            {
                                failure((int)response.StatusCode, response.Content);
                            }
                            catch (Exception e)
                            {
                                LogManager.Instance.LogError("Exception happened in failure action of DoExecuteRequest : ", e.Message);
                            }
                        }
                    }
                    else if (response.ResponseStatus == ResponseStatus.Error)
                    {
                        // Proxy authentication failures are recognized only by "407" in the
                        // exception message, and they are only logged; the caller still receives
                        // -1.
                        if (response.ErrorException != null && response.ErrorException.Message.Contains("407"))
                        {
                            LogManager.Instance.LogError("Proxy auth error event");
                        }

                        // The transport codes are -1 for an error, -2 for a timeout and -3 for a
                        // WebException. Any other ResponseStatus reaches neither callback, and
                        // only the metrics event is sent.
                        failure(-1, response.ErrorMessage);

                    }
                    else if (response.ResponseStatus == ResponseStatus.TimedOut)
                    {
                        failure(-2, "Request timed out");
                    }
                }
                catch (WebException w)
                {
                    failure(-3, w.Message);
                }

                // Metrics are sent after the callbacks for every outcome, failures included, and a
                // failure while sending them is only logged, so it never reaches the caller.
                try
                {
                    var metrics = new List<KeyValuePair<string, double>>()
                    {
                        new KeyValuePair<string, double>(MetricAttributes.RESTResponseCode, metricStatusCode),
                        new KeyValuePair<string, double>(MetricKeys.RESTLatency, latency)
                    };
                    var attributes = new List<KeyValuePair<string, string>>()
                    {
                        new KeyValuePair<string, string>(MetricAttributes.RESTRequestID, requestid),
                        new KeyValuePair<string, string>(MetricAttributes.RESTEndpoint, client.BaseUrl?.ToString()),
                        new KeyValuePair<string, string>(MetricAttributes.RESTPath, request.Resource),
                        new KeyValuePair<string, string>(MetricAttributes.RESTMethod, request.Method.ToString())
                    };
                    MetricsManager.Instance.SendCustomEvent(MetricsManagerEventType.APIResponse, attributes, metrics);
                } catch(Exception e) {
                    LogManager.Instance.LogError("Could not send custom event in Metrics manager : ", e.Message);
                }


            });
        }

        /// <summary>
        /// Uses the same status mapping as the completion handler, but without logging, metrics or
        /// the WebException catch, and it drops exceptions from the failure callback without
        /// logging them.
        /// </summary>
        private void ProcessResponse(Action<string> success, Action<int, string> failure, IRestResponse response)
        {
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                var statusCode = (int)response.StatusCode;
                if (statusCode >= 200 && statusCode <= 300)
                {
                    success(response.Content);
                }
                else
                {
                    try
                    {
                        failure((int)response.StatusCode, response.Content);
                    }
                    catch (Exception)
                    {
                        // Ignored
                    }
                }
            }
            else if (response.ResponseStatus == ResponseStatus.Error)
            {
                failure(-1, response.ErrorMessage);
            }
            else if (response.ResponseStatus == ResponseStatus.TimedOut)
            {
                failure(-2, "Request timed out");
            }
        }

        /// <summary>
        /// Only the five METHOD_ constants are valid. Anything else throws before the request is
        /// sent.
        /// </summary>
        private Method GetRequestMethod(int method)
        {
            switch (method)
            {
                case METHOD_GET:
                    return Method.GET;
                case METHOD_POST:
                    return Method.POST;
                case METHOD_PUT:
                    return Method.PUT;
                case METHOD_DELETE:
                    return Method.DELETE;
                case METHOD_PATCH:
                    return Method.PATCH;
                default:
                    throw new ArgumentException("Unknown Rest Request type : " + method);
            }
        }

        private void SetRequestHeaders(IRestRequest request, IDictionary<string, string> extraHeaders)
        {
            // Accept is always set to JSON, even for XML bodies, and it is added before the
            // caller's headers.
            request.AddParameter("Accept", "application/json", ParameterType.HttpHeader);

            if (extraHeaders != null)
            {
                foreach (var header in extraHeaders)
                {
                    request.AddParameter(header.Key, header.Value, ParameterType.HttpHeader);
                }
            }
        }

        /// <summary>
        /// URL segment parameters fill placeholders in the resource. For example, the resource
        /// "/users/{id}" with id 5 becomes "/users/5".
        /// </summary>
        private void SetURLSegmentParameters(IRestRequest request, IDictionary<string, object> urlParams)
        {
            if (urlParams != null)
            {
                foreach (var parameter in urlParams)
                {
                    request.AddParameter(parameter.Key, parameter.Value, ParameterType.UrlSegment);
                }
            }
        }

        /// <summary>
        /// These are added as GetOrPost parameters, which RestSharp places in the query string for
        /// GET.
        /// </summary>
        private void SetRequestParameters(IRestRequest request, IDictionary<string, object> httpParams)
        {
            if (httpParams != null)
            {
                foreach (var parameter in httpParams)
                {
                    // A list value expands into repeated bracketed keys. For example, "ids"
                    // holding 1 and 2 gives ids[]=1&ids[]=2, and an empty list adds nothing.
                    if (parameter.Value is IList)
                    {
                        foreach (var value in (IList)parameter.Value)
                        {
                            request.AddParameter(parameter.Key + "[]", value);
                        }
                        continue;
                    }

                    request.AddParameter(parameter.Key, parameter.Value);
                }
            }
        }

        // restsharp incorrectly serializes our nested messages and attachments. save the hassle of serializing ourselves & 
        // parsing things into dictionaries.
        public static void JsonToFormData(IRestRequest request, JToken token, string name)
        {
            // Flattens JSON into bracketed form keys. For example, text_message holding body "hi"
            // and tags ["a","b"] gives text_message[body]=hi, text_message[tags][]=a and
            // text_message[tags][]=b. The keys "attachment" and "client_logs" are skipped at every
            // nesting level, together with everything beneath them.
            switch (token.Type)
            {
                case JTokenType.Object:
                    foreach (var prop in (JObject)token)
                    {
                        if (prop.Key == "attachment" || prop.Key == "client_logs") 
                        {
                            continue;
                        }
                        JsonToFormData(request, prop.Value, String.Format("{0}[{1}]", name, prop.Key));
                    }
                    break;
                case JTokenType.Array:
                    foreach (var child in token.Children())
                    {
                        JsonToFormData(request, child, name + "[]");
                    }
                    break;
                default:
                    request.AddParameter(name, token.ToString());
                    break;
            }
        }

        public static void JsonToFormData(IRestRequest request, JObject root)
        {
            // Only the first top-level property is converted, and its name becomes the outer key
            // prefix for everything inside it.
            var prop = (JProperty)root.First;
            foreach (var child in prop)
            {
                JsonToFormData(request, child, prop.Name);
            }
        }

        private void SetRequestBody(IRestRequest request, DataFormat requestType, string requestBody)
        {
            // A null body sends the request with no body and no content type.
            if (requestBody != null)
            {
                // hack. RestSharp's default JsonSerializer won't serialize nested messages correctly, so we need to do it as form-data.
                // this lets us serialize nested messages and attachments.
                if (requestBody.StartsWith("{\"text_message\":") || requestBody.StartsWith("{\"chat_room_message\":") || requestBody.StartsWith("{\"text_conversation\":") || requestBody.StartsWith("{\"feedback\":"))
                {
                    RestRequestManager.JsonToFormData(request, JObject.Parse(requestBody));
                    return;
                }
                request.RequestFormat = requestType;
                String contentType = (requestType == DataFormat.Json) ? "application/json" : "application/xml";
                // Any other body is sent as the raw string under a JSON or XML content type, and
                // nothing is re-serialized.
                request.AddParameter(contentType, requestBody, ParameterType.RequestBody);
            }
        }
    }
}
