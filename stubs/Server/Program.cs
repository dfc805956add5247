// Stand-in for the site's web API: starts the API server on 127.0.0.1 and runs until it is
// stopped.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PelriFen.Server
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var port = 5080;
            var dataPath = "stubs/Server/data.json";
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") dataPath = args[i + 1];
            }

            using (var server = new ApiServer(dataPath))
            {
                server.Start(port);
                Console.WriteLine($"Site API stand-in on {server.BaseAddress}, data from {dataPath}");
                await Task.Delay(Timeout.Infinite);
            }
        }
    }
}
