using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using PelriFen.Core.Common;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Service;
using PelriFen.Core.Service.Repositories;

namespace PelriFen.Core.ViewModel
{
    /// <summary>
    /// The start of the app: registers the services, repositories and view models in
    /// SimpleIoc.Default. The platform services (settings, storage, dialogs, navigation,
    /// launcher, notifications, device and incremental lists) are registered by the hosting app
    /// before it creates the locator.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// The site's address; a host points the app elsewhere with IUriBuilderService.SetBaseUrl.
        /// </summary>
        public const string SiteBaseUrl = "http://www.pelrifen.example";

        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => new SimpleIocServiceLocator(SimpleIoc.Default));

            var ioc = SimpleIoc.Default;

            ioc.Register<IHttpClientService, HttpClientService>();
            ioc.Register<IUriBuilderService>(() => new UriBuilderService(SiteBaseUrl));
            ioc.Register<IMappingService, MappingService>();
            ioc.Register<IDataService, DataService>();
            ioc.Register<ICryptoService, CryptoService>();
            ioc.Register<IResourceService, ResourceService>();

            ioc.Register<INewsItemRepository, NewsItemRepository>();
            ioc.Register<IForumItemRepository, ForumItemRepository>();
            ioc.Register<INewsCategoriesRepository, NewsCategoriesRepository>();
            ioc.Register<IForumCategoriesRepository, ForumCategoriesRepository>();
            ioc.Register<ISearchRepository, SearchRepository>();
            ioc.Register<IUserRepository, UserRepository>();
            ioc.Register<ILiveTileRepository, LiveTileRepository>();
            ioc.Register<ISettingsRepository, SettingsRepository>();
            ioc.Register<ICommentsRepository, CommentsRepository>();
            ioc.Register<IReadingListRepository, ReadingListRepository>();

            // Both overview view models subscribe to the category repositories in their
            // constructors, so they are created now, before any category can be chosen.
            ioc.Register<NewsOverviewViewModel>(true);
            ioc.Register<ForumOverviewViewModel>(true);
            ioc.Register<NewsCategoriesViewModel>();
            ioc.Register<ForumCategoriesViewModel>();
            ioc.Register<SearchViewModel>();
            ioc.Register<ReadingListViewModel>();
            ioc.Register<UserViewModel>();
            ioc.Register<LiveTileViewModel>();
        }

        public NewsOverviewViewModel NewsOverview => ServiceLocator.Current.GetInstance<NewsOverviewViewModel>();

        public NewsCategoriesViewModel NewsCategories => ServiceLocator.Current.GetInstance<NewsCategoriesViewModel>();

        public ForumCategoriesViewModel ForumCategories => ServiceLocator.Current.GetInstance<ForumCategoriesViewModel>();

        public ForumOverviewViewModel ForumOverview => ServiceLocator.Current.GetInstance<ForumOverviewViewModel>();

        public SearchViewModel Search => ServiceLocator.Current.GetInstance<SearchViewModel>();

        public ReadingListViewModel ReadingList => ServiceLocator.Current.GetInstance<ReadingListViewModel>();

        public UserViewModel User => ServiceLocator.Current.GetInstance<UserViewModel>();

        public LiveTileViewModel LiveTile => ServiceLocator.Current.GetInstance<LiveTileViewModel>();
    }
}
