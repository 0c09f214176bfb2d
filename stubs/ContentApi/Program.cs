// Stand-in for the remote content API: starts the server on localhost until the process ends.
namespace ContentApi
{
    using System;
    using System.Threading;

    /// <summary>
    /// The stand-in's command line
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Serves on the given port with the given client credentials
        /// </summary>
        /// <param name="args">The port, the client id and the client secret</param>
        public static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: ContentApi.exe PORT CLIENT_ID CLIENT_SECRET");
                Environment.Exit(2);
            }

            var server = new ContentApiServer(int.Parse(args[0]), args[1], args[2]);
            server.Start();
            Console.WriteLine("Content API stand-in at " + server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
