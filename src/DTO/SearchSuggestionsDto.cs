/*
 * The array of search suggestion strings that the site sends.
 */
namespace PelriFen.Core.DTO
{
    public class SearchSuggestionsDto
    {
        public string[] SearchSuggestions { get; set; }
    }
}
