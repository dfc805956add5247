// Stand-in for the app's Windows view layer: starts the console host against the server.
using System;
using System.IO;
using System.Threading.Tasks;

namespace PelriFen.Host
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var server = "http://127.0.0.1:5080";
            var dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pelrifen-host");
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--server") server = args[i + 1];
                else if (args[i] == "--data-dir") dataDir = args[i + 1];
            }

            var output = TextWriter.Synchronized(Console.Out);
            var app = new HostApp(server, dataDir, Console.In, output);
            output.WriteLine($"PelriFen host on {server}, data in {dataDir}. Type \"help\" for the commands.");
            await app.StartAsync();
            await app.Commands.RunAsync(Console.In);
        }
    }
}
