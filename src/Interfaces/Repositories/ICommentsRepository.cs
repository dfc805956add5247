/*
 * Declares loading, posting, updating and previewing comments; each call answers with
 * CommentsHtmlData, the same type that CommentsReceived carries.
 */
using System;
using System.Threading.Tasks;
using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces.Repositories
{
    public interface ICommentsRepository
    {
        event EventHandler<CommentsHtmlData> CommentsReceived;

        /// <summary>
        /// userId defaults to null, so a caller may leave it out.
        /// </summary>
        Task<CommentsHtmlData> GetCommentsAsync(string itemId, string userId = null);
        Task<CommentsHtmlData> PostCommentAsync(CommentData comment);
        Task<CommentsHtmlData> UpdateCommentAsync(CommentData comment);
        Task<CommentsHtmlData> GetCommentHtmlPreviewAsync(CommentData comment);
    }
}
