// Stand-in for the site's web API: answers the app's requests from the data file, and keeps what
// the app creates (comments, threads, app ids, messages) in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using PelriFen.Core.DTO;
using PelriFen.Core.ExtensionMethods;
using PelriFen.Core.Model.Enums;
using PelriFen.Core.Utils;

namespace PelriFen.Server
{
    public class SiteApi
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
        private readonly DataFile _dataFile;
        private readonly List<ForumItemDataDto> _createdThreads = new List<ForumItemDataDto>();
        private readonly List<SiteComment> _comments = new List<SiteComment>();
        private readonly Dictionary<string, string> _appIds = new Dictionary<string, string>();
        private readonly List<string> _messages = new List<string>();
        private int _lastPostId;
        private int _lastThreadId = 9000;

        public SiteApi(DataFile dataFile)
        {
            _dataFile = dataFile;
        }

        private SiteData Data => _dataFile.Data;

        private IEnumerable<ForumItemDataDto> Threads => Data.Threads.Concat(_createdThreads);

        /// <summary>
        /// The text that answers a request to the path, or null when the path is unknown.
        /// "{server}" in the data stands for the server's own address.
        /// </summary>
        public string Answer(string path, NameValueCollection query, NameValueCollection form, string baseAddress)
        {
            string answer;
            switch (path)
            {
                case "/api/universalapps/appdata.php":
                    answer = AppData(query);
                    break;
                case "/Windows-Phone/appdata_phone.php":
                    answer = query["action"] == "comments"
                        ? CommentsHtml(query["itemid"], query["sort"] == "1", query["userid"])
                        : PhoneAction(form);
                    break;
                case "/Windows-Phone/tile_phone.php":
                    answer = Tile(long.Parse(query["time"]));
                    break;
                case "/Windows-Phone/settings_phone.php":
                    answer = Settings(query);
                    break;
                case "/Windows-Phone/contact.php":
                    answer = Contact(query);
                    break;
                default:
                    return null;
            }
            return answer?.Replace("{server}", baseAddress);
        }

        private string AppData(NameValueCollection query)
        {
            switch (query["action"])
            {
                case "categorylist":
                    return Serialize(new NewsCategoryRootObjectDto
                    {
                        NewsCategoryGroups = new[] { new NewsCategoryGroupDto { NewsCategories = Data.Categories } }
                    });
                case "newsdata":
                    var categoryId = query["categoryid"] ?? "0";
                    var news = Data.News.Where(n => categoryId == "0" || n.CategoryId == categoryId)
                        .OrderByDescending(n => n.Timestamp);
                    return query["publishdate"] != null
                        ? ItemsOrEmpty(news.Where(n => n.Timestamp > long.Parse(query["publishdate"])))
                        : Items(Page(news, query));
                case "forumlist":
                    return Serialize(new ForumCategoryRootObjectDto { ForumCategoryGroupsDto = Data.ForumGroups });
                case "forumdata":
                    var threads = Threads.Where(t => t.ForumId == query["forumid"])
                        .OrderByDescending(t => t.LastAuthorTimestamp);
                    return query["publishdate"] != null
                        ? ItemsOrEmpty(threads.Where(t => t.LastAuthorTimestamp > long.Parse(query["publishdate"])))
                        : Items(Page(threads, query));
                case "single":
                    return Items(Data.News.Where(n => n.ItemId == query["itemid"]));
                case "searchdata":
                    var text = query["searchquery"] ?? string.Empty;
                    var found = Page(Data.News.Cast<ArticleItemData>().Concat(Threads)
                        .Where(i => Contains(i.Title, text) || Contains(i.Content, text))
                        .OrderByDescending(i => i.Timestamp), query).ToList();
                    return found.Count == 0 ? "null" : Items(found);
                case "searchsuggestions":
                    var keywords = Data.News.Cast<ArticleItemData>().Concat(Threads)
                        .SelectMany(i => (i.Keywords ?? string.Empty).Split(','))
                        .Select(k => k.Trim()).Where(k => k.Length > 0)
                        .Distinct(StringComparer.OrdinalIgnoreCase);
                    return Serialize(new SearchSuggestionsDto { SearchSuggestions = keywords.ToArray() });
                default:
                    return null;
            }
        }

        private string PhoneAction(NameValueCollection form)
        {
            var action = form["action"];
            if (action == "usercheck")
            {
                var login = Data.Users.FirstOrDefault(u => u.Username == form["username"] && u.Password == form["password"]);
                return login == null ? "null" : Serialize(login);
            }
            if (action == "preview")
                return $"<div class=\"comment preview\"><p>{WebUtility.HtmlEncode(form["text"])}</p></div>";

            // Comment forms carry the user's password hash; thread forms only the name and the id.
            var user = Data.Users.FirstOrDefault(u => u.Username == form["username"] && u.UserId == form["userid"]);
            var isComment = action == "comment" || action == "editcomment";
            if (user == null || isComment && user.Password != form["password"])
                return "Error: unknown user.";

            switch (action)
            {
                case "comment":
                    _comments.Add(new SiteComment
                    {
                        PostId = ++_lastPostId, ItemId = form["itemid"], Username = user.Username, UserId = user.UserId,
                        Text = form["text"], Time = DateTime.Now
                    });
                    return CommentsHtml(form["itemid"], false, user.UserId);
                case "editcomment":
                    var comment = _comments.FirstOrDefault(c => c.PostId.ToString() == form["postid"] && c.UserId == user.UserId);
                    if (comment == null) return "Error: no such comment of this user.";
                    comment.Text = form["text"];
                    return CommentsHtml(comment.ItemId, false, user.UserId);
                case "newthread":
                    return NewThread(form, user);
                case "editthread":
                    return EditThread(form);
                default:
                    return null;
            }
        }

        private string NewThread(NameValueCollection form, LoginDataDto user)
        {
            var now = DateTimeOffset.Now.ToUnixTimeSeconds();
            var id = (++_lastThreadId).ToString();
            var thread = new ForumItemDataDto
            {
                ItemId = id, ContentId = id, ForumId = form["forumid"], Author = user.Username, AuthorId = user.UserId,
                Timestamp = now, Published = DateTime.Now.ToString("dd.MM.yyyy HH:mm"), LastAuthorName = user.Username,
                LastAuthorTimestamp = now, Comments = "0", Open = "1"
            };
            SetThreadText(thread, form);
            _createdThreads.Add(thread);
            return id;
        }

        private string EditThread(NameValueCollection form)
        {
            var thread = Threads.FirstOrDefault(t => t.ContentId == form["contentid"]);
            if (thread == null) return "Error: no such thread.";
            SetThreadText(thread, form);
            return Serialize(new ForumThreadDto
            {
                Action = form["action"], ForumId = thread.ForumId, Username = form["username"], UserId = form["userid"],
                Title = thread.Title, Text = thread.Content, PrefixId = thread.PrefixIndex, ContentId = thread.ContentId
            });
        }

        private static void SetThreadText(ForumItemDataDto thread, NameValueCollection form)
        {
            thread.Title = form["title"];
            thread.Content = form["text"];
            thread.PrefixIndex = form["prefixid"];
            thread.PrefixName = EnumHelper.GetEnumAsEnumarable<ForumPrefix>()
                .FirstOrDefault(p => p.ToPrefixId() == form["prefixid"]).ToString();
        }

        private string CommentsHtml(string itemId, bool descending, string userId)
        {
            var comments = _comments.Where(c => c.ItemId == itemId).OrderBy(c => c.PostId).ToList();
            if (descending) comments.Reverse();
            var html = new StringBuilder("<div class=\"comments\">");
            foreach (var c in comments)
            {
                html.Append($"<div class=\"comment{(c.UserId == userId ? " own" : string.Empty)}\" id=\"post{c.PostId}\">")
                    .Append($"<b>{WebUtility.HtmlEncode(c.Username)}</b> <i>{c.Time:dd.MM.yyyy HH:mm}</i>")
                    .Append($"<p>{WebUtility.HtmlEncode(c.Text)}</p></div>");
            }
            return html.Append("</div>").ToString();
        }

        private string Tile(long time)
        {
            var newer = Data.News.Where(n => n.Timestamp > time).ToList();
            var newest = Data.News.OrderByDescending(n => n.Timestamp).FirstOrDefault();
            return Serialize(new LiveTileDataDto { Counter = newer.Count, Title = newest?.Title });
        }

        private string Settings(NameValueCollection query)
        {
            var sysId = query["sysid"] ?? string.Empty;
            if (!_appIds.TryGetValue(sysId, out var appId))
                _appIds[sysId] = appId = (1000 + _appIds.Count + 1).ToString();
            return Serialize(new SettingsRootObjectDto
            {
                Data = new SettingsDataDto
                {
                    AppId = appId, SysId = sysId, AppKey = query["key"], Version = query["version"], Name = query["os"],
                    Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), LastDate = (int)DateTimeOffset.Now.ToUnixTimeSeconds(),
                    Impressum = Data.Imprint, Agb = Data.Terms
                }
            });
        }

        private string Contact(NameValueCollection query)
        {
            var message = $"from {query["name"]} <{query["mail"]}> (user {query["userid"]}, app {query["appid"]}): {query["title"]}\n{query["text"]}";
            _messages.Add(message);
            Console.WriteLine("Contact message " + message);
            return $"Thank you, {query["name"]}. Your message \"{query["title"]}\" was received.";
        }

        private static IEnumerable<T> Page<T>(IEnumerable<T> items, NameValueCollection query)
        {
            return items.Skip(int.Parse(query["first"] ?? "0")).Take(int.Parse(query["length"] ?? "6"));
        }

        private static string Items(IEnumerable<ArticleItemData> items)
        {
            return Serialize(new { GroupData = new { ItemData = items.ToList() } });
        }

        /// <summary>
        /// A refresh with nothing newer is answered with an empty body.
        /// </summary>
        private static string ItemsOrEmpty(IEnumerable<ArticleItemData> items)
        {
            var list = items.ToList();
            return list.Count == 0 ? string.Empty : Items(list);
        }

        private static bool Contains(string value, string text)
        {
            return value != null && value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, JsonSettings);
        }
    }
}
