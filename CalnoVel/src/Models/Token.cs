/*
 * Obtains a fresh session token from the profile endpoint and installs it as the auth token for
 * later requests. Refresh merges concurrent callers: the first one starts a single request, and
 * later callers only queue their callbacks. All queued callbacks run once that request succeeds or
 * fails.
 */
using CalnoVel.Managers;
using CalnoVel.Models.Attributes;
using CalnoVel.Models.Repositories;
using CalnoVel.Models.Serialization;
using System;
using System.Collections.Generic;

namespace CalnoVel.Models
{
    [ResourceInfo("/tokens", ServiceEndpoint= Endpoint.PROFILE)]
    public class Token : EvmevoModel
    {
        [DeserializeFrom( "SessionToken")]
        public String SessionToken { get; set; }

        /// <summary>
        /// Non-null only while a refresh is in flight; both lists are created and cleared together
        /// under tokenLock.
        /// </summary>
        private static List<Action> tokenSuccesses;
        private static List<Action<IEvmevoRepositoryError>> tokenFailures;
        private static object tokenLock = new object();

        public static void Refresh(Action ok, Action<IEvmevoRepositoryError> error)
        {
            lock (tokenLock)
            {
                // A request is already pending, so this caller joins it; a null callback is simply
                // not queued.
                if (tokenSuccesses != null)
                {
                    if (ok != null) tokenSuccesses.Add(ok);
                    if (error != null) tokenFailures.Add(error);
                    return;
                }

                tokenSuccesses = new List<Action>();
                tokenFailures = new List<Action<IEvmevoRepositoryError>>();
                if (ok != null) tokenSuccesses.Add(ok);
                if (error != null) tokenFailures.Add(error);
            }

            EvmevoRepository<Token>.Instance.Create(
                new Token(),
                (Token model) =>
                {
                    // Set before any callback runs, so callbacks that retry a request already use
                    // the new token.
                    RestRequestManager.Instance.SetAuthToken(model.SessionToken);
                    List<Action> succ;
                    // The lists are taken and cleared under the lock but run outside it, so a
                    // callback that calls Refresh starts a new request instead of joining the
                    // finished one.
                    lock (tokenLock)
                    {
                        succ = tokenSuccesses;
                        tokenSuccesses = null;
                        tokenFailures = null;
                    }
                    foreach (var s in succ) s();
                },
                (IEvmevoRepositoryError err) =>
                {
                    // A 401 on token creation sends a forced-logout metric and a logout event
                    // before the failure callbacks run.
                    if (err.Code == 401)
                    {
                        LogManager.Instance.LogInfo("Sending Forced logout metric...", false);
                        MetricsManager.Instance.SendCustomEvent(MetricsManagerEventType.ForcedLogout, null, null);
                        RenveDex.Managers.EventManager.Instance.Send(new RenveDex.Events.LogoutAppEvent());
                    }
                    List<Action<IEvmevoRepositoryError>> fail;
                    lock (tokenLock)
                    {
                        fail = tokenFailures;
                        tokenSuccesses = null;
                        tokenFailures = null;
                    }
                    foreach (var s in fail) s(err);
                },
                true);
        }
    }
}
