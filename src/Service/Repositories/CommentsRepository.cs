/*
 * Fetches, posts, updates and previews comments through IDataService. An unsuccessful response
 * becomes DataNotAvailableException for reads and UpdateFailedException for writes. The most
 * recently fetched comments are cached in _currentComments and announced through CommentsReceived.
 * Only GetCommentsAsync writes that cache, and UpdateCommentAsync reuses it by fetching again
 * after a successful update.
 */
using System;
using System.Threading.Tasks;
using PelriFen.Core.Exceptions;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Service.Utils;

namespace PelriFen.Core.Service.Repositories
{
    public class CommentsRepository : ICommentsRepository
    {
        private readonly IDataService _dataService;
        /// <summary>
        /// Last result of GetCommentsAsync; it stays null until the first successful fetch.
        /// </summary>
        private CommentsHtmlData _currentComments;

        public event EventHandler<CommentsHtmlData> CommentsReceived;

        public CommentsRepository(IDataService dataService)
        {
            _dataService = dataService;

        }

        public async Task<CommentsHtmlData> GetCommentsAsync(string itemId, string userId = null)
        {
            var commentResponse = await _dataService.GetCommentHtmlDataAsync(itemId,userId);
            if (!commentResponse.IsSuccess)
            {
                throw new DataNotAvailableException();
            }

            _currentComments = commentResponse.Response;
            CommentsReceived?.Invoke(this, _currentComments);
            return _currentComments;
        }

        public async Task<CommentsHtmlData> PostCommentAsync(CommentData comment)
        {
            var commentResponse = await _dataService.PostCommentAsync(comment);
            // The posted comment's response is returned directly; the cache is not updated and
            // CommentsReceived is not raised.
            if (!commentResponse.IsSuccess) throw new UpdateFailedException();
            return commentResponse.Response;
        }

        public async Task<CommentsHtmlData> UpdateCommentAsync(CommentData comment)
        {
            var commentResponse = await _dataService.UpdateCommentAsync(comment);
            if (!commentResponse.IsSuccess)
            {
                throw new UpdateFailedException();
            }

            // Fetching again without a userId refreshes the cache and raises CommentsReceived. If
            // that fetch fails, DataNotAvailableException propagates even though the update itself
            // succeeded.
            await GetCommentsAsync(comment.ItemId);
            return _currentComments;
        }

        public async Task<CommentsHtmlData> GetCommentHtmlPreviewAsync(CommentData comment)
        {
            var commentResponse = await _dataService.GetCommentHtmlPreviewAsync(comment);
            if (!commentResponse.IsSuccess)
            {
                throw new DataNotAvailableException();
            }
            return commentResponse.Response;
        }
    }
}
