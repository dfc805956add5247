/*
 * Declares a builder of Uri objects for news, forum, comment, login, registration, live tile,
 * settings, contact, search, attachment and single-item requests, with the base URL and app id
 * supplied through their own setters.
 */
using System;
using PelriFen.Core.Model.Enums;

namespace PelriFen.Core.Interfaces.Service
{
    public interface IUriBuilderService
    {
        void SetBaseUrl(String baseUrl);
        void SetAppId(string appId);

        // services
        Uri GetNewsUri(int first, int length, int categoryId = 0);
        /// <summary>
        /// The refresh variants take a long timestamp instead of a first/length page window, and
        /// categoryId defaults to 0.
        /// </summary>
        Uri GetRefreshNewsUri(long timestamp, int categoryId = 0);
        Uri GetNewsCategoriesUri();
        Uri GetForumsUri(int first, int length, int forumId);
        Uri GetRefreshForumsUri(long timestamp, int forumId);
        /// <summary>
        /// The post and edit Uris take no arguments, so none of the request's data goes into the
        /// address.
        /// </summary>
        Uri PostNewForumThreadUri();
        Uri EditForumThreadUri();
        Uri GetForumCategoriesUri();
        /// <summary>
        /// userId defaults to null, so callers can leave it out.
        /// </summary>
        Uri GetCommentsUri(string itemId, string sortOrder, string userId = null);
        Uri PostCommentsUri();
        Uri GetLoginUri();
        Uri GetRegistrationUri();
        Uri GetLiveTileUri(long time);
        /// <summary>
        /// Screen width and height are doubles, the same type IResolutionService returns.
        /// </summary>
        Uri GetSettingsCall(string sysId, String key, string version, double screenWidth, double screenHeight, String os);
        Uri GetContactUri(string name, string mail, string title, string text, string userid);
        Uri GetSearchUri(string query, int first, int length);
        Uri GetSearchSuggestionsUri();
        Uri GetAttchementUri(string attachmentId);
        Uri GetSingleItemUri(string itemId);
    }
}
