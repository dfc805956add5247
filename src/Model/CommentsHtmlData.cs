/*
 * Model counterpart of CommentsHtmlDto, holding one string, CommentsAsHtml.
 */
namespace PelriFen.Core.Model
{
    public class CommentsHtmlData
    {
        public string CommentsAsHtml { get; set; }
    }
}
