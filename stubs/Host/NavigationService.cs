// Stand-in for the app's page frame: keeps the page stack and does what each page does when it
// is shown or left, as the view models' comments tell.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommonServiceLocator;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model.Navigation;
using PelriFen.Core.ViewModel;

namespace PelriFen.Host
{
    public class NavigationService : INavigationService
    {
        private readonly Stack<KeyValuePair<string, object>> _pages = new Stack<KeyValuePair<string, object>>();
        private readonly List<Task> _pending = new List<Task>();
        private readonly TextWriter _output;
        private string _returningTo;

        public NavigationService(TextWriter output)
        {
            _output = output;
        }

        public string CurrentPage => _pages.Count > 0 ? _pages.Peek().Key : null;

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, null);
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            // A page that opens itself while it is being returned to stays as it is.
            if (pageKey == _returningTo) return;

            // Pages keep what they show on a stack of their own when another page is opened.
            if (CurrentPage == NavigationTarget.NAVIGATION_TARGET_FORUM_OVERVIEW_PAGE)
                Get<ForumOverviewViewModel>().AddCategoryToStackCommand.Execute(null);
            else if (CurrentPage == NavigationTarget.NAVIGATION_TARGET_SEARCH_RESULT_PAGE)
                Get<SearchViewModel>().AddQueryToStackCommand.Execute(null);

            _pages.Push(new KeyValuePair<string, object>(pageKey, parameter));
            _output.WriteLine($"-> {pageKey}");
            // No page object is created in this stub: where the platform's frame would create the
            // page and call its OnNavigatedTo, this stub runs that page's view model command
            // itself and tracks its task.
            Arrive(pageKey, parameter, false);
        }

        public void GoBack()
        {
            if (_pages.Count < 2) return;
            _pages.Pop();
            var page = _pages.Peek();
            _output.WriteLine($"<- {page.Key}");
            _returningTo = page.Key;
            try
            {
                Arrive(page.Key, page.Value, true);
            }
            finally
            {
                _returningTo = null;
            }
        }

        /// <summary>
        /// Waits until the work that the shown pages started is done.
        /// </summary>
        public async Task WhenIdleAsync()
        {
            while (true)
            {
                Task[] pending;
                lock (_pending)
                {
                    pending = _pending.ToArray();
                    _pending.Clear();
                }
                if (!pending.Any()) return;
                await Task.WhenAll(pending);
            }
        }

        private void Arrive(string pageKey, object parameter, bool isBackNavigation)
        {
            switch (pageKey)
            {
                case NavigationTarget.NAVIGATION_TARGET_NEWS_OVERVIEW_PAGE:
                case NavigationTarget.NAVIGATION_TARGET_NEWS_CATEGORY_OVERVIEW_PAGE:
                    Track(Get<NewsOverviewViewModel>().InitAsyncCommand.ExecuteAsync(parameter));
                    break;
                case NavigationTarget.NAVIGATION_TARGET_NEWS_CATEGORY_PAGE:
                    Track(Get<NewsCategoriesViewModel>().GetNewsCategoriesAsyncCommand.ExecuteAsync());
                    break;
                case NavigationTarget.NAVIGATION_TARGET_FORUM_CATEGORY_OVERVIEW_PAGE:
                    Track(Get<ForumCategoriesViewModel>().GetForumCategoriesAsyncCommand.ExecuteAsync());
                    break;
                case NavigationTarget.NAVIGATION_TARGET_FORUM_OVERVIEW_PAGE:
                    Track(Get<ForumOverviewViewModel>().InitAsyncCommand.ExecuteAsync(isBackNavigation));
                    break;
                case NavigationTarget.NAVIGATION_TARGET_SEARCH_RESULT_PAGE:
                    if (isBackNavigation) Track(Get<SearchViewModel>().InitAsyncCommand.ExecuteAsync(true));
                    break;
                case NavigationTarget.NAVIGATION_TARGET_READING_LIST_PAGE:
                    Track(Get<ReadingListViewModel>().InitAsyncCommand.ExecuteAsync());
                    break;
            }
        }

        private void Track(Task task)
        {
            lock (_pending)
                _pending.Add(task);
        }

        private static T Get<T>()
        {
            return ServiceLocator.Current.GetInstance<T>();
        }
    }
}
