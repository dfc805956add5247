/*
 * Wraps a single string, CommentsAsHtml, with no other state.
 */
namespace PelriFen.Core.DTO
{
    public class CommentsHtmlDto
    {
        public string CommentsAsHtml { get; set; }
    }
}
