using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json.Linq;
using PelriFen.Core.ViewModel;
using PelriFen.Host;
using PelriFen.Server;
using Xunit;

// SimpleIoc.Default is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelriFen.Core.Tests
{
    /// <summary>
    /// The program as its start joins it: the server stand-in in-process on a free 127.0.0.1 port
    /// with a copy of its data file, the platform stand-ins with a fresh data folder and the given
    /// dialog answers, the ViewModelLocator, and the base URL pointed at the server.
    /// </summary>
    public sealed class TestHost : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "pelrifen-tests", Guid.NewGuid().ToString("N"));
        private readonly StringWriter _text = new StringWriter();

        public TestHost(string dialogAnswers = "")
            : this(new StringReader(dialogAnswers))
        {
        }

        public TestHost(TextReader dialogAnswers)
        {
            Directory.CreateDirectory(_folder);
            DataPath = Path.Combine(_folder, "data.json");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data.json"), DataPath);
            Server = new ApiServer(DataPath);
            Server.Start(FreePort());
            SimpleIoc.Default.Reset();
            App = new HostApp(Server.BaseAddress, AppFolder, dialogAnswers, TextWriter.Synchronized(_text));
        }

        public ApiServer Server { get; private set; }

        public HostApp App { get; }

        public string DataPath { get; }

        public string AppFolder => Path.Combine(_folder, "app");

        public ViewModelLocator Locator => App.Locator;

        /// <summary>
        /// What the host printed: dialogs, pages, tile and browser.
        /// </summary>
        public string Text => _text.ToString();

        public T Get<T>() => SimpleIoc.Default.GetInstance<T>();

        public async Task RunAsync(params string[] commands)
        {
            foreach (var command in commands)
                await App.Commands.RunCommandAsync(command);
        }

        /// <summary>
        /// Changes the server's data file, as an editor would.
        /// </summary>
        public void EditData(Action<JObject> edit)
        {
            var data = JObject.Parse(File.ReadAllText(DataPath));
            edit(data);
            File.WriteAllText(DataPath, data.ToString());
        }

        public void PublishNews(string itemId, long timestamp, string categoryId = "1")
        {
            EditData(data => ((JArray)data["News"]).Add(new JObject
            {
                ["ItemId"] = itemId, ["CategoryId"] = categoryId, ["Title"] = $"Published {itemId}", ["Timestamp"] = timestamp,
                ["Content"] = "<p>new</p>"
            }));
        }

        /// <summary>
        /// Starts the server again on its port, after it was stopped.
        /// </summary>
        public void RestartServer()
        {
            var port = new Uri(Server.BaseAddress).Port;
            Server.Dispose();
            Server = new ApiServer(DataPath);
            Server.Start(port);
        }

        /// <summary>
        /// Waits for work that the app starts without returning it.
        /// </summary>
        public static async Task WaitUntilAsync(Func<bool> condition)
        {
            for (var i = 0; i < 250 && !condition(); i++)
                await Task.Delay(20);
        }

        /// <summary>
        /// Waits for a file that the app writes without being awaited; gives its full path.
        /// </summary>
        public async Task<string> WaitForFileAsync(string relativePath)
        {
            var path = Path.Combine(AppFolder, relativePath);
            await WaitUntilAsync(() => File.Exists(path));
            await Task.Delay(50);
            return path;
        }

        public void Dispose()
        {
            Server.Dispose();
            SimpleIoc.Default.Reset();
            try
            {
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
