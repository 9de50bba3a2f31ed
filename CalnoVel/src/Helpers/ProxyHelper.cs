using System;
using System.Net;

namespace CalnoVel.Helpers
{
    public static class ProxyHelper
    {
        /// <summary>
        /// The system proxy for the URL, or null when the URL bypasses it or there is no URL.
        /// </summary>
        public static IWebProxy GetWebProxy(Uri url)
        {
            IWebProxy proxy = WebRequest.GetSystemWebProxy();
            if (url == null || proxy == null || proxy.IsBypassed(url))
            {
                return null;
            }
            return proxy;
        }
    }
}
