using System.Threading.Tasks;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class SearchTests
    {
        [Fact]
        public async Task Suggestions_AreTheSitesLoadedOnceAndFilteredAsTyped()
        {
            using (var host = new TestHost())
            {
                var search = host.Locator.Search;

                await search.GetSearchSuggestionsAsyncCommand.ExecuteAsync();
                Assert.Contains("remaster", search.SearchSuggestions);
                Assert.Contains("community", search.SearchSuggestions);

                search.FilterSearchSuggestionsCommand.Execute("PA");
                Assert.Equal(new[] { "password" }, search.SearchSuggestions);

                await search.GetSearchSuggestionsAsyncCommand.ExecuteAsync();
                Assert.Equal(new[] { "password" }, search.SearchSuggestions);
            }
        }
    }
}
