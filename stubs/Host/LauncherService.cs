// Stand-in for the platform's launcher: prints the address that the browser would open.
using System.IO;
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Service;

namespace PelriFen.Host
{
    public class LauncherService : ILauncherService
    {
        private readonly TextWriter _output;

        public LauncherService(TextWriter output)
        {
            _output = output;
        }

        public Task OpenWebsiteAsync(string url)
        {
            _output.WriteLine($"[Browser] {url}");
            return Task.CompletedTask;
        }
    }
}
