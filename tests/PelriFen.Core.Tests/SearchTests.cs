/*
 * Checks the search view model through the app's text commands: paging results, an empty search,
 * going back to the previous query and opening a result. A second test loads and filters search
 * suggestions. Expected results come straight from IDataService.SearchAsync against the same
 * in-process server, so the tests don't depend on fixed ids.
 */
using System.Linq;
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Model.Navigation;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class SearchTests
    {
        [Fact]
        public async Task Search_ResultsMoreEmptyBackToThePreviousQueryAndOpen()
        {
            using (var host = new TestHost())
            {
                var search = host.Locator.Search;
                // Asks the service directly for up to twelve results of "the"; after "search the"
                // and "more", the view model must hold exactly these, in this order.
                var expected = (await host.Get<IDataService>().SearchAsync("the", 0, 12)).Response.Select(i => i.ItemId).ToList();

                await host.RunAsync("search the", "more");
                Assert.Equal("Search results for \"the\"", search.PageTitle);
                Assert.Equal(expected, search.SearchItems.Select(i => i.ItemId));
                Assert.IsType<NewsItemData>(search.SearchItems[0]);

                await host.RunAsync("search zzzz");
                Assert.True(search.IsEmptySearch);
                Assert.Empty(search.SearchItems);

                await host.RunAsync("back");
                Assert.Equal("the", search.Query);
                // After "back" the earlier query is searched again, and only its first six results
                // return, not those that "more" added.
                Assert.Equal(expected.Take(6), search.SearchItems.Select(i => i.ItemId));

                // A list that is emptied clears its selection, which opens nothing.
                search.SelectedSearchItem = null;
                // Staying on the results page is how "opens nothing" is checked.
                Assert.Equal(NavigationTarget.NAVIGATION_TARGET_SEARCH_RESULT_PAGE, host.App.Navigation.CurrentPage);

                ArticleItemBase selected = null;
                host.Get<INewsItemRepository>().SelectedNewsItemChanged += (sender, item) => selected = item;
                await host.RunAsync("open 1");
                // Assert.Same requires that the repository receives the very instance from the
                // results list.
                Assert.Same(search.SearchItems[0], selected);
                Assert.Equal(NavigationTarget.NAVIGATION_TARGET_ARTICLE_DETAIL_PAGE, host.App.Navigation.CurrentPage);
            }
        }

        [Fact]
        public async Task Suggestions_AreTheSitesLoadedOnceAndFilteredAsTyped()
        {
            using (var host = new TestHost())
            {
                var search = host.Locator.Search;

                await search.GetSearchSuggestionsAsyncCommand.ExecuteAsync();
                Assert.Contains("remaster", search.SearchSuggestions);
                Assert.Contains("community", search.SearchSuggestions);

                // The filter ignores case: "PA" keeps "password" and drops every other loaded
                // suggestion, including "remaster" and "community".
                search.FilterSearchSuggestionsCommand.Execute("PA");
                Assert.Equal(new[] { "password" }, search.SearchSuggestions);

                // A second load leaves the filtered list unchanged rather than restoring the full
                // set.
                await search.GetSearchSuggestionsAsyncCommand.ExecuteAsync();
                Assert.Equal(new[] { "password" }, search.SearchSuggestions);
            }
        }
    }
}
