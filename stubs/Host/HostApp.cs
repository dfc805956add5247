// Stand-in for the app's Windows start: registers the platform stand-ins, creates the
// ViewModelLocator, points the app at the server and opens the news page.
using System.IO;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using PelriFen.Core.Interfaces;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.ViewModel;
using INavigationService = PelriFen.Core.Interfaces.Service.INavigationService;

namespace PelriFen.Host
{
    public class HostApp
    {
        public HostApp(string serverUrl, string dataDir, TextReader input, TextWriter output)
        {
            var ioc = SimpleIoc.Default;
            Navigation = new NavigationService(output);
            ioc.Register<ISettingsService>(() => new SettingsService(Path.Combine(dataDir, "settings.json")));
            ioc.Register<IStorageService>(() => new StorageService(dataDir));
            ioc.Register<IDialogService>(() => new DialogService(input, output));
            ioc.Register<INavigationService>(() => Navigation);
            ioc.Register<ILauncherService>(() => new LauncherService(output));
            ioc.Register<INotificationService>(() => new NotificationService(output));
            ioc.Register<IDeviceService>(() => new DeviceService());
            ioc.Register<IIncrementalSourceCreator>(() => new IncrementalSourceCreator());

            Locator = new ViewModelLocator();
            ioc.GetInstance<IUriBuilderService>().SetBaseUrl(serverUrl);
            Commands = new HostConsole(Locator, Navigation, output);
        }

        public ViewModelLocator Locator { get; }

        public NavigationService Navigation { get; }

        public HostConsole Commands { get; }

        /// <summary>
        /// As the app does on start: the stored credential signs the reader in, and the news page
        /// opens.
        /// </summary>
        public async Task StartAsync()
        {
            await Locator.User.AutoLoginAsyncCommand.ExecuteAsync();
            await Commands.RunCommandAsync("news");
        }
    }
}
