// Stand-in for the Evmevo service (relay, identity, conference, profile and feature endpoints),
// which cannot be had here. Usage: EvmevoService.exe <port> [accounts.json path] [token lifetime seconds]
using System;
using System.IO;
using System.Threading;

namespace EvmevoService
{

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: EvmevoService.exe <port> [accounts.json path] [token lifetime seconds]");
                return 2;
            }
            string accounts = args.Length > 1 && args[1] != "" ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.json");
            int seconds = args.Length > 2 ? int.Parse(args[2]) : 3600;
            var server = new EvmevoServer(port, accounts, TimeSpan.FromSeconds(seconds));
            server.Start();
            Console.WriteLine("Evmevo service stand-in listening on " + server.BaseUrl);
            Console.WriteLine("Press Ctrl+C to stop.");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
