/*
 * Maps each Endpoint to the base Uri that requests for it should use. The single instance is built
 * when the type initializes and seeds DEFAULT and ID from the sign-in URL setting; Init later adds
 * CCP, PROFILE and optionally FEATURE from a session's service configuration. URL problems are
 * reported as ErrorEvents instead of thrown, so a lookup for an endpoint that was never filled
 * returns null. SetAuthToken passes a token through to CredentialsManager.
 */
using RenveDex.Managers;
using CalnoVel.Events;
using CalnoVel.Models;
using CalnoVel.Properties;
using System;
using System.Collections.Generic;

namespace CalnoVel.Managers
{
    public sealed class EndpointManager : IEndpointManager
    {
        private readonly Dictionary<Endpoint, System.Uri> _dictResourceHost = new Dictionary<Endpoint, Uri>();
        private static IEndpointManager _instance = new EndpointManager();

        private EndpointManager()
        {
            try
            {
                _dictResourceHost[Endpoint.DEFAULT] = new System.Uri(Settings.Default.IdentitySignInUrl);
                // DEFAULT and ID resolve to the same address.
                _dictResourceHost[Endpoint.ID] = new System.Uri(Settings.Default.IdentitySignInUrl);
            }
            catch (System.ArgumentNullException)
            {
                EventManager.Instance.Send(new ErrorEvent { Message = "NullException thrown from EndpointManager" });
            }
            catch (System.UriFormatException ufe)
            {
                EventManager.Instance.Send(new ErrorEvent { Message = ufe.Message + " thrown from EndpointManager" });
            }
        }

        public void Init(IdentitySession session)
        {
            if (session == null)
            {
                return;
            }

            InitEndpoint(session.ServiceConfig);
        }

        private void InitEndpoint(ServiceConfig serviceConfig)
        {
            if (serviceConfig == null)
            {
                return;
            }

            // Both the conference and profile configs must be present; if either is missing the
            // method returns without touching the map, leaving any earlier entries in place.
            var conferenceConfig = serviceConfig.ConferenceConfig;
            if (conferenceConfig == null)
            {
                return;
            }

            var profileConfig = serviceConfig.ProfileConfig;
            if (profileConfig == null)
            {
                return;
            }

            try
            {
                _dictResourceHost[Endpoint.CCP] = new System.Uri(conferenceConfig.RestUrl);
                // If the profile URL fails to parse after the CCP entry was stored, CCP keeps its
                // new value while PROFILE and FEATURE stay as they were.
                _dictResourceHost[Endpoint.PROFILE] = new System.Uri(profileConfig.RestUrl);
                if (serviceConfig.FeatureConfig != null && !String.IsNullOrWhiteSpace(serviceConfig.FeatureConfig.RestUrl))
                {
                    _dictResourceHost[Endpoint.FEATURE] = new System.Uri(serviceConfig.FeatureConfig.RestUrl);
                }
                else
                {
                    // A missing feature URL is only logged; an earlier FEATURE entry, if any,
                    // stays mapped.
                    LogManager.Instance.LogWarning("EndpointManager:: fail to get feature endpoint");
                }
            }
            catch (System.ArgumentNullException)
            {
                EventManager.Instance.Send(new ErrorEvent { Message = "NullException thrown from EndpointManager:InitEndpoint" });
            }
            catch (System.UriFormatException ufe)
            {
                EventManager.Instance.Send(new ErrorEvent { Message = ufe.Message + " thrown from EndpointManager:InitEndpoint" });
            }
        }

        public static IEndpointManager Instance
        {
            get
            {
                return _instance;
            }
        }

        public Uri GetUri(Endpoint serviceEndpoint)
        {
            System.Uri host;
            if (_dictResourceHost.TryGetValue(serviceEndpoint, out host))
            {
                return host;
            }
            return null;
        }

        public void SetAuthToken(string token)
        {
            // The wrapper is disposed on leaving the block; SaveCredentials keeps its own copy of
            // the token, so the saved credentials outlive it.
            using (Credentials credentials = new Credentials(token))
            {
                CredentialsManager.Instance.SaveCredentials(credentials);
            }
        }
    }
}
