/*
 * Lists the service endpoints and the contract that resolves each of them to a Uri and holds an
 * auth token.
 */
using System;
using System.Web;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using CalnoVel.Models;
using System.Security.Authentication;

namespace CalnoVel.Managers
{
    public enum Endpoint
    {
        /// <summary>
        /// DEFAULT is zero, so an uninitialised Endpoint field or default(Endpoint) resolves as
        /// DEFAULT.
        /// </summary>
        DEFAULT = 0,
        ID = 1,
        CCP = 2,
        CHAT = 3,
        JUG = 4,
        REACHABILITY = 5,
        CONTACT = 6,
        PRESENCE = 7,
        PROFILE = 8,
        FEATURE = 9,
    }

    public interface IEndpointManager
    {
        Uri GetUri(Endpoint serviceEndpoint);
        /// <summary>
        /// Maps the session's conference, profile and feature addresses, which GetUri knows only
        /// after this call.
        /// </summary>
        void Init(IdentitySession session);
        void SetAuthToken(string token);
    }
}
