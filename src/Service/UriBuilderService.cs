/*
 * Builds request URIs for the backend by appending a relative path and query string to a base URL.
 * The base URL comes from the constructor and can be replaced later with SetBaseUrl. The app id
 * must be supplied with SetAppId before building any URI that includes appid. Query values are
 * inserted as given, except that GetSearchUri and GetContactUri escape user text.
 * GetRegistrationUri returns a fixed absolute address that ignores the base URL.
 */
using System;
using PelriFen.Core.ExtensionMethods;
using PelriFen.Core.Interfaces.Service;

namespace PelriFen.Core.Service
{
    public class UriBuilderService : IUriBuilderService
    {
        private string _baseUrl;
        /// <summary>
        /// Until SetAppId is called this is null, which string concatenation and interpolation
        /// render as an empty appid value.
        /// </summary>
        private string _appId;
        private int _forumId = 248;

        public UriBuilderService(string baseUrl)
        {
            if(baseUrl.IsNullOrEmpty()) throw new ArgumentNullException("baseUrl");
            _baseUrl = baseUrl;
        }

        public void SetBaseUrl(string baseUrl)
        {
            _baseUrl = baseUrl;
        }

        public void SetAppId(string appId)
        {
            _appId = appId;
        }

        public Uri GetNewsCategoriesUri()
        {
            return BuildUri("api/universalapps/appdata.php?action=categorylist");
        }

        /// <summary>
        /// The arguments go straight into the query; for example, (20, 10, 3) gives
        /// first=20&amp;length=10&amp;sort=desc&amp;categoryid=3.
        /// </summary>
        public Uri GetNewsUri(int first, int length, int categoryId = 0)
        {
            return BuildUri($"api/universalapps/appdata.php?action=newsdata&first={first}&length={length}&sort=desc&categoryid={categoryId}");
        }

        /// <summary>
        /// The refresh variants replace the first/length pair with publishdate set to the given
        /// timestamp.
        /// </summary>
        public Uri GetRefreshNewsUri(long timestamp, int categoryId = 0)
        {
            return BuildUri($"api/universalapps/appdata.php?action=newsdata&sort=desc&publishdate={timestamp}&categoryid={categoryId}");
        }

        public Uri GetForumCategoriesUri()
        {
            return BuildUri("api/universalapps/appdata.php?action=forumlist");
        }

        public Uri GetForumsUri(int first, int length, int forumId)
        {
            return BuildUri($"api/universalapps/appdata.php?action=forumdata&first={first}&length={length}&forumid={forumId}");
        }

        public Uri GetRefreshForumsUri(long timestamp, int forumId)
        {
            return BuildUri($"api/universalapps/appdata.php?action=forumdata&publishdate={timestamp}&forumid={forumId}");
        }

        /// <summary>
        /// PostNewForumThreadUri, EditForumThreadUri, PostCommentsUri and GetLoginUri all return
        /// the same base-relative path with no query.
        /// </summary>
        public Uri PostNewForumThreadUri()
        {
            return BuildUri("Windows-Phone/appdata_phone.php");
        }

        public Uri EditForumThreadUri()
        {
            return BuildUri("Windows-Phone/appdata_phone.php");
        }

        /// <summary>
        /// itemId, sortOrder and userId are concatenated without escaping. The userid parameter
        /// appears only when IsNotNull is true for userId.
        /// </summary>
        public Uri GetCommentsUri(string itemId, string sortOrder, string userId = null)
        {
            if (userId.IsNotNull())
            {
                return
                    BuildUri("Windows-Phone/appdata_phone.php?action=comments" + "&itemid=" + itemId + "&sort=" + sortOrder +
                             "&userid=" + userId + "&appid=" + _appId);
            }
            else
            {
                return
                    BuildUri("Windows-Phone/appdata_phone.php?action=comments" + "&itemid=" + itemId + "&sort=" + sortOrder + "&appid=" + _appId);
            }
        }

        public Uri PostCommentsUri()
        {
            return BuildUri("Windows-Phone/appdata_phone.php");
        }

        public Uri GetLoginUri()
        {
            return BuildUri("Windows-Phone/appdata_phone.php");
        }

        public Uri GetRegistrationUri()
        {

            return new Uri("https://www.pelrifen.example/register_app.php?do=addmember");
        }

        public Uri GetSingleItemUri(string itemId)
        {
            return BuildUri($"api/universalapps/appdata.php?action=single&itemid={itemId}");
        }

        public Uri GetSearchUri(string query, int first, int length)
        {
            // A null query becomes an empty searchquery, and EscapeDataString percent-encodes the
            // rest; for example, "a b&c" becomes "a%20b%26c".
            var q = Uri.EscapeDataString(query ?? string.Empty);
            return BuildUri($"api/universalapps/appdata.php?action=searchdata&searchquery={q}&first={first}&length={length}");
        }

        public Uri GetSearchSuggestionsUri()
        {
            return BuildUri("api/universalapps/appdata.php?action=searchsuggestions");
        }

        public Uri GetLiveTileUri(long timeStamp)
        {
            return BuildUri(string.Format("Windows-Phone/tile_phone.php?appid={0}&time={1}", _appId, timeStamp));
        }

        /// <summary>
        /// Resolution is written as width x height; for example, 480 and 800 give
        /// resolution=480x800. All values here are inserted unescaped.
        /// </summary>
        public Uri GetSettingsCall(string sysId, string key, string version, double screenWidth, double screenHeight, string os)
        {
            return BuildUri(
                $"Windows-Phone/settings_phone.php?appid={_appId}&sysid={sysId}&key={key}&version={version}&resolution={screenWidth}x{screenHeight}&os={os}");
        }

        public Uri GetAttchementUri(string attachmentId)
        {
            return BuildUri("attachment.php?attachmentid=" + attachmentId);
        }

        /// <summary>
        /// name, mail, title and text are escaped, and Uri.EscapeDataString throws
        /// ArgumentNullException if any of them is null. userid and appid are appended as given.
        /// </summary>
        public Uri GetContactUri(string name, string mail,string title,  string text,string userid) {
            var n = Uri.EscapeDataString(name);
            var m = Uri.EscapeDataString(mail);
            var t = Uri.EscapeDataString(title);
            var tx = Uri.EscapeDataString(text);
            var url = "Windows-Phone/contact.php?name=" + n + "&mail=" + m + "&title=" + t + "&text=" +
                      tx + "&userid=" + userid + "&appid=" + _appId;
            return BuildUri(url);
           }

       private Uri BuildUri(string path)
        {
            // Joins base and path with exactly one added slash, so base B and path P give B/P. new
            // Uri throws UriFormatException if the result is not a valid absolute URI.
            return new Uri(_baseUrl + "/" + path);
        }
    }
}
