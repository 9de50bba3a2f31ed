using System;
using System.IO;
using System.Threading.Tasks;
using CalnoVel;
using CalnoVel.Helpers;
using CalnoVel.Managers;
using CalnoVel.Models;
using CalnoVel.Properties;
using EvmevoService;
using RestSharp;
using Xunit;

// The add-in keeps its managers in process-wide singletons, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evmevo.Tests
{
    /// <summary>
    /// One Evmevo service stand-in for the whole run, with the add-in started against it as
    /// Outlook would. Session tokens live one second, so long flows go through the refresh path.
    /// </summary>
    public static class Evmevo
    {
        public const string Alice = "alice@evmevo.example", AlicePassword = "Secret123!";
        public const string Bob = "bob@evmevo.example", BobPassword = "Bob4ever!";
        public static readonly TimeSpan TokenLifetime = TimeSpan.FromSeconds(1);
        public static readonly EvmevoServer Server;
        public static readonly ThisAddIn AddIn;

        static Evmevo()
        {
            Server = new EvmevoServer(EvmevoServer.FreePort(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.json"), TokenLifetime);
            Server.Start();
            Server.MarkPaid(Alice);
            Settings.Default.IdentitySignInUrl = Server.BaseUrl + "/identity";
            Settings.Default.RelayUrl = Server.BaseUrl + "/relay";
            CredentialsManager.Instance.ClearPassword();
            AddIn = new ThisAddIn(new Microsoft.Office.Tools.Outlook.Factory(), new Microsoft.Office.Interop.Outlook.Application());
            AddIn.OnStartup();
        }

        /// <summary>
        /// Signs in as the add-in does after its credentials dialog: the relay's token, then the
        /// identity session.
        /// </summary>
        public static IdentitySession SignIn(string user, string password)
        {
            Settings.Default.UserName = user;
            AddIn.Password = password;
            string token = (string)RestHelper.GetRelayData(Method.POST, "sessions", "{\"session\":{}}").token;
            return Await<IdentitySession>((ok, error) => UserManager.Instance.CreateIdentitySession(token, ok, error));
        }

        /// <summary>
        /// Runs an asynchronous call and returns what it hands to ok; what it hands to error is
        /// thrown as the exception's message.
        /// </summary>
        public static T Await<T>(Action<Action<T>, Action<string>> call)
        {
            var done = new TaskCompletionSource<T>();
            call(x => done.TrySetResult(x), e => done.TrySetException(new Exception(e)));
            if (!done.Task.Wait(TimeSpan.FromSeconds(30)))
            {
                throw new TimeoutException();
            }
            return done.Task.Result;
        }

        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            return condition();
        }
    }
}
