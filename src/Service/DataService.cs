/*
 * Fetches news, forum, search, comment, login, settings and live tile data from a REST backend,
 * and keeps the most recent news and a reading list on disk for offline reading. Each public
 * request runs its body through RunRequestAndHandleError, which turns thrown exceptions into a
 * DataServiceResponse carrying a typed error, so callers check IsSuccess instead of catching. A
 * request takes one path: the URI builder gives the endpoint, the HTTP client service fetches or
 * posts, Json.NET parses a DTO off the calling thread, and the mapping service builds the model.
 * The app id is state shared by the settings service and the URI builder: it is loaded in the
 * constructor and stored once from a settings reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PelriFen.Core.DTO;
using PelriFen.Core.ExtensionMethods;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Model.Images;
using PelriFen.Core.Service.Utils;
using PelriFen.Core.Utils;
using HtmlAgilityPack;
using Newtonsoft.Json;

namespace PelriFen.Core.Service
{
    /// <summary>
    /// Provides Service Calls to the Rest API
    /// </summary>
    public class DataService : IDataService
    {
        private readonly IHttpClientService _httpClientService;
        private readonly IUriBuilderService _uriBuilderService;
        private readonly IMappingService _mappingService;
        private readonly ISettingsService _settingsService;
        private readonly IStorageService _storageService;

        /// <summary>
        /// TypeNameHandling.All writes each object's concrete type into the JSON, so a list
        /// declared as ArticleItemBase comes back as the original subclasses; only the save path
        /// uses these settings, for the clone and for the file it writes.
        /// </summary>
        private readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };

        /// <summary>
        /// Stores the services and, before any request is built, pushes a previously saved app id
        /// into the URI builder so the very first calls already carry it.
        /// </summary>
        public DataService(IHttpClientService httpClientService, IUriBuilderService uriBuilderService,
            IMappingService mappingService, ISettingsService settingsService, IStorageService storageService)
        {
            _httpClientService = httpClientService;
            _uriBuilderService = uriBuilderService;
            _mappingService = mappingService;
            _settingsService = settingsService;
            _storageService = storageService;

            // Must run after _settingsService is assigned, because SetAppIdFromSettings reads from
            // it.
            SetAppIdFromSettings(uriBuilderService);
        }

        /// <summary>
        /// Only the first category group is mapped; an empty group list makes firstNewsGroup null,
        /// and the resulting exception comes back as an Unknown error through
        /// RunRequestAndHandleError.
        /// </summary>
        public async Task<DataServiceResponse<IEnumerable<Category>>> GetNewsCategoriesAsync()
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetNewsCategoriesUri();

                var response = await _httpClientService.GetStringAsync(endpoint);

                // Parsing runs through Task.Run so large payloads are deserialized on the thread
                // pool rather than on the caller's thread; the same pattern is used for mapping
                // throughout the class.
                var dtos = await Task.Run(() => JsonConvert.DeserializeObject<NewsCategoryRootObjectDto>(response.Content));

                var firstNewsGroup = dtos.NewsCategoryGroups.FirstOrDefault();

                var categories = await Task.Run(() => _mappingService.MapNewsCategories(firstNewsGroup.NewsCategories));

                var categoryItems = categories.ToObservableCollection();

                return new DataServiceResponse<IEnumerable<Category>>(categoryItems);
            });

            return result;
        }

        /// <summary>
        /// Pages news from offset first for length items, optionally filtered by categoryId (0 by
        /// default), sorted newest first by Timestamp. Any failure falls back to the last saved
        /// most-recent list, flagged IsOfflineData, or to NotFound when nothing was saved.
        /// </summary>
        public async Task<DataServiceResponse<IEnumerable<ArticleItemBase>>> GetNewsAsync(int first, int length, int categoryId = 0)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetNewsUri(first, length, categoryId);

                var response = await _httpClientService.GetStringAsync(endpoint);

                if (response.IsSuccess)
                {
                    var dtos = await Task.Run(() => JsonConvert.DeserializeObject<NewsRootObjectDto>(response.Content));

                    var allNewsItems = await Task.Run(() => _mappingService.MapNewsItems(dtos.GroupData.ItemData).OrderByDescending(dto => dto.Timestamp));

                    var currentNewsItems = new System.Collections.ObjectModel.ObservableCollection<ArticleItemBase>(allNewsItems);

                    return new DataServiceResponse<IEnumerable<ArticleItemBase>>(currentNewsItems);
                }

                // A non-success status becomes an Unknown error, which the check below then turns
                // into the offline fallback.
                return new DataServiceResponse<IEnumerable<ArticleItemBase>>(new DataServiceError(DataServiceErrorType.Unknown, "Something went wront"));
            });

            // Every error type, including NoConnection and DeserializationFailed, triggers the
            // fallback; the original error is dropped and only the offline result or its NotFound
            // error reaches the caller.
            if (!result.IsSuccess)
            {
                return await GetMostRecentNewsOffline();
            }

            return result;
        }

        /// <summary>
        /// Asks for items newer than timestampOfFirstNewsItem, again newest first.
        /// </summary>
        public async Task<DataServiceResponse<IEnumerable<ArticleItemBase>>> RefreshNewsAsync(long timestampOfFirstNewsItem, int categoryId = 0)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetRefreshNewsUri(timestampOfFirstNewsItem, categoryId);

                var response = await _httpClientService.GetStringAsync(endpoint);

                // An empty body is treated as no new items and answered with an empty, successful
                // list instead of being handed to the deserializer.
                if (response.Content.IsNullOrEmpty())
                {
                    // An empty NewsItemData sequence fits the ArticleItemBase result because
                    // IEnumerable<T> is covariant.
                    return new DataServiceResponse<IEnumerable<ArticleItemBase>>(Enumerable.Empty<NewsItemData>());
                }

                var dtos = await Task.Run(() => JsonConvert.DeserializeObject<NewsRootObjectDto>(response.Content));

                var allNewsItems = await Task.Run(() => _mappingService.MapNewsItems(dtos.GroupData.ItemData).OrderByDescending(dto => dto.Timestamp));

                var currentNewsItems = new System.Collections.ObjectModel.ObservableCollection<ArticleItemBase>(allNewsItems);

                return new DataServiceResponse<IEnumerable<ArticleItemBase>>(currentNewsItems);
            });

            return result;
        }

        /// <summary>
        /// Reuses the news list format: the items are sorted newest first and the first is
        /// returned, so with several items the newest wins, and an empty list yields a successful
        /// response whose item is null.
        /// </summary>
        public async Task<DataServiceResponse<ArticleItemBase>> GetSingleItemAsync(string itemId)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetSingleItemUri(itemId);

                var response = await _httpClientService.GetStringAsync(endpoint);

                if (response.IsSuccess)
                {
                    var dtos = await Task.Run(() => JsonConvert.DeserializeObject<NewsRootObjectDto>(response.Content));

                    var allNewsItems = await Task.Run(() => _mappingService.MapNewsItems(dtos.GroupData.ItemData).OrderByDescending(dto => dto.Timestamp));

                    var singleItem = allNewsItems.FirstOrDefault();

                    return new DataServiceResponse<ArticleItemBase>(singleItem);
                }

                return new DataServiceResponse<ArticleItemBase>(new DataServiceError(DataServiceErrorType.Unknown, "Something went wront"));
            });

            return result;
        }

        /// <summary>
        /// Unlike GetNewsCategoriesAsync, all category groups are mapped and returned, keeping
        /// their grouping.
        /// </summary>
        public async Task<DataServiceResponse<IEnumerable<CategoryGroupData>>> GetForumCategoriesAsync()
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetForumCategoriesUri();

                var response = await _httpClientService.GetStringAsync(endpoint);

                var dtos = await Task.Run(() => JsonConvert.DeserializeObject<ForumCategoryRootObjectDto>(response.Content));

                var groupedCategories = await Task.Run(() => _mappingService.MapForumCategoryGroups(dtos.ForumCategoryGroupsDto));

                return new DataServiceResponse<IEnumerable<CategoryGroupData>>(groupedCategories);
            });

            return result;
        }

        public async Task<DataServiceResponse<IEnumerable<ForumItemData>>> GetForumItemsAsync(int first, int length, int forumId)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetForumsUri(first, length, forumId);

                var response = await _httpClientService.GetStringAsync(endpoint);

                var dtos = await Task.Run(() => JsonConvert.DeserializeObject<ForumRootObjectDto>(response.Content));

                // The null-conditional chain hands null to MapForumItems instead of throwing here
                // when the body parses to null or lacks group data.
                var allForumItems = await Task.Run(() => _mappingService.MapForumItems(dtos?.GroupData?.ItemData));

                var currentForumItems = new System.Collections.ObjectModel.ObservableCollection<ForumItemData>(allForumItems);

                return new DataServiceResponse<IEnumerable<ForumItemData>>(currentForumItems);
            });

            return result;
        }

        /// <summary>
        /// Same contract as RefreshNewsAsync: an empty body gives an empty successful list. Forum
        /// items are not re-sorted; they keep the order the mapper returns.
        /// </summary>
        public async Task<DataServiceResponse<IEnumerable<ForumItemData>>> RefreshForumsAsync(long timestampOfFirstForumItem, int forumId)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetRefreshForumsUri(timestampOfFirstForumItem, forumId);

                var response = await _httpClientService.GetStringAsync(endpoint);

                if (response.Content.IsNullOrEmpty())
                {
                    return new DataServiceResponse<IEnumerable<ForumItemData>>(Enumerable.Empty<ForumItemData>());
                }

                var dtos = await Task.Run(() => JsonConvert.DeserializeObject<ForumRootObjectDto>(response.Content));

                var allForumItems = await Task.Run(() => _mappingService.MapForumItems(dtos.GroupData.ItemData));

                var currentForumItems = new System.Collections.ObjectModel.ObservableCollection<ForumItemData>(allForumItems);

                return new DataServiceResponse<IEnumerable<ForumItemData>>(currentForumItems);
            });

            return result;
        }

        /// <summary>
        /// Results are mapped with MapSearchResults rather than MapNewsItems and are not re-sorted
        /// here.
        /// </summary>
        public async Task<DataServiceResponse<IEnumerable<ArticleItemBase>>> SearchAsync(string query, int first, int length)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetSearchUri(query, first, length);

                var response = await _httpClientService.GetStringAsync(endpoint);

                // A body that is the literal text null, after trimming whitespace, is returned as
                // an empty collection instead of being deserialized.
                if (response.Content.Trim().Equals("null"))
                {
                    return new DataServiceResponse<IEnumerable<ArticleItemBase>>(new System.Collections.ObjectModel.ObservableCollection<ArticleItemBase>());
                }

                var dtos = await Task.Run(() => JsonConvert.DeserializeObject<NewsRootObjectDto>(response.Content));

                var searchResults = await Task.Run(() => _mappingService.MapSearchResults(dtos.GroupData.ItemData));

                var currentForumItems = new System.Collections.ObjectModel.ObservableCollection<ArticleItemBase>(searchResults);

                return new DataServiceResponse<IEnumerable<ArticleItemBase>>(currentForumItems);
            });

            return result;
        }

        public async Task<DataServiceResponse<IEnumerable<string>>> GetSearchSuggestionsAsync()
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetSearchSuggestionsUri();

                var response = await _httpClientService.GetStringAsync(endpoint);

                var searchSuggestions = await Task.Run(() => JsonConvert.DeserializeObject<SearchSuggestionsDto>(response.Content));

                // Suggestions are returned as parsed, with no mapping step.
                return new DataServiceResponse<IEnumerable<string>>(searchSuggestions.SearchSuggestions);
            });

            return result;
        }

        /// <summary>
        /// Sends the mapped thread as form data to the same endpoint the comment calls use; the
        /// reply body is returned as raw text without parsing.
        /// </summary>
        public async Task<DataServiceResponse<string>> PostNewForumThreadAsync(ForumThreadData threadData)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.PostCommentsUri();

                var threadDto = await Task.Run(() => _mappingService.MapForumThreadDto(threadData));

                var response = await _httpClientService.PostFormUrlEncodedAsync(endpoint, threadDto.ToNewForumThreadFormData());

                return new DataServiceResponse<string>(response.Content);
            });

            return result;
        }

        /// <summary>
        /// Sends the edit form data and parses the reply as a ForumThreadDto, which is mapped back
        /// so the caller gets the thread as the server now holds it.
        /// </summary>
        public async Task<DataServiceResponse<ForumThreadData>> EditForumThreadAsync(ForumThreadData threadData)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.PostCommentsUri();

                var threadDto = await Task.Run(() => _mappingService.MapForumThreadDto(threadData));

                var response = await _httpClientService.PostFormUrlEncodedAsync(endpoint, threadDto.ToEditForumThreadFormData());

                var dto = await Task.Run(() => JsonConvert.DeserializeObject<ForumThreadDto>(response.Content));

                var newThreadData = await Task.Run(() => _mappingService.MapForumThreadData(dto));

                return new DataServiceResponse<ForumThreadData>(newThreadData);
            });

            return result;
        }

        /// <summary>
        /// Downloads the images one after another into folderName\ItemId in local storage. A
        /// download that comes back unsuccessful is skipped and the method still returns true; an
        /// exception stops the loop and already written files stay. Example: three images where the
        /// second fails gives files one and three on disk and a true response.
        /// </summary>
        public async Task<DataServiceResponse<bool>> DownloadImagesForItem(ArticleItemBase item, IEnumerable<ImageBase> imageCollection, string folderName)
        {
            // A null item, a null or empty image list or an empty folder name each return an
            // Unknown error before any network call.
            if (item.IsNull() || !imageCollection.HasItems() || folderName.IsNullOrEmpty())
            {
                return new DataServiceResponse<bool>(new DataServiceError(DataServiceErrorType.Unknown,
                    "All parammeters must be passed with a valid data"));
            }

            var result = await RunRequestAndHandleError(async () =>
            {
                foreach (var imageBase in imageCollection)
                {
                    var endpoint = imageBase.GetImageUri();
                    // HandleArticleImages builds its local links from the same GetFileName, so the
                    // file written here and the link in the content line up.
                    var fileName = imageBase.GetFileName();

                    var response = await _httpClientService.GetByteAsync(endpoint);

                    if (response.IsSuccess)
                    {
                        // Storage folders are joined with backslashes here, while
                        // HandleArticleImages writes forward slashes into the HTML links.
                        await _storageService.WriteBytesToStorageAsync(fileName, response.Content, StorageTargetType.Local,
                            $"{folderName}\\{item.ItemId}");
                    }
                }

                return new DataServiceResponse<bool>(true);
            });

            return result;
        }

        /// <summary>
        /// Loads the comments of an item as server-rendered HTML; userId is optional and passed on
        /// to the URI builder as given.
        /// </summary>
        public async Task<DataServiceResponse<CommentsHtmlData>> GetCommentHtmlDataAsync(string itemId, string userId = null)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                // When the setting is missing, the default false sends "0", the ascending order.
                var sortOrderDescending = _settingsService.GetSetting(Statics.SettingsCommentsDescendingEnabled, false);

                var endpoint = _uriBuilderService.GetCommentsUri(itemId, sortOrderDescending ? "1" : "0", userId);

                var response = await _httpClientService.GetStringAsync(endpoint);

                // The body is HTML, not JSON, so it is wrapped in the DTO directly and never goes
                // through the deserializer.
                var dto = new CommentsHtmlDto
                {
                    CommentsAsHtml = response.Content
                };

                var comments = await Task.Run(() => _mappingService.MapCommentsHtmlDto(dto));

                return new DataServiceResponse<CommentsHtmlData>(comments);
            });

            return result;
        }

        /// <summary>
        /// Posts the new comment and maps the reply as comment HTML, so the caller gets the
        /// rendered comments back in one call.
        /// </summary>
        public async Task<DataServiceResponse<CommentsHtmlData>> PostCommentAsync(CommentData comment)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.PostCommentsUri();

                var commentDto = await Task.Run(() => _mappingService.MapCommentDto(comment));

                var response = await _httpClientService.PostFormUrlEncodedAsync(endpoint, commentDto.ToInsertCommentFormData());

                var dto = new CommentsHtmlDto
                {
                    CommentsAsHtml = response.Content
                };

                var comments = await Task.Run(() => _mappingService.MapCommentsHtmlDto(dto));

                return new DataServiceResponse<CommentsHtmlData>(comments);
            });

            return result;
        }

        /// <summary>
        /// Sends the update form data and returns the raw reply text without parsing it.
        /// </summary>
        public async Task<DataServiceResponse<string>> UpdateCommentAsync(CommentData comment)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.PostCommentsUri();

                var commentDto = await Task.Run(() => _mappingService.MapCommentDto(comment));

                var response = await _httpClientService.PostFormUrlEncodedAsync(endpoint, commentDto.ToUpdateCommentFormData());

                return new DataServiceResponse<string>(response.Content);
            });

            return result;
        }

        /// <summary>
        /// Sends the same insert form data as PostCommentAsync and maps the reply as comment HTML
        /// for display.
        /// </summary>
        public async Task<DataServiceResponse<CommentsHtmlData>> GetCommentHtmlPreviewAsync(CommentData comment)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.PostCommentsUri();

                var commentDto = await Task.Run(() => _mappingService.MapCommentDto(comment));

                var response = await _httpClientService.PostFormUrlEncodedAsync(endpoint, commentDto.ToInsertCommentFormData());

                var dto = new CommentsHtmlDto
                {
                    CommentsAsHtml = response.Content
                };

                var comments = await Task.Run(() => _mappingService.MapCommentsHtmlDto(dto));

                return new DataServiceResponse<CommentsHtmlData>(comments);
            });

            return result;
        }

        /// <summary>
        /// Sends a form-encoded POST with the action field usercheck plus the device id, then
        /// parses the JSON reply into LoginData.
        /// </summary>
        public async Task<DataServiceResponse<LoginData>> DoUserLoginAsync(string username, string password, string deviceId)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetLoginUri();

                var keyValueList = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("username", username),
                    new KeyValuePair<string, string>("password", password),
                    new KeyValuePair<string, string>("action", "usercheck"),
                    new KeyValuePair<string, string>("device_id", deviceId)
                };

                var response = await _httpClientService.PostFormUrlEncodedAsync(endpoint, keyValueList);

                var dto = await Task.Run(() => JsonConvert.DeserializeObject<LoginDataDto>(response.Content));

                var loginData = await Task.Run(() => _mappingService.MapLoginData(dto));

                return new DataServiceResponse<LoginData>(loginData);
            });

            return result;
        }

        /// <summary>
        /// Maps the registration data to its DTO, posts it as form data and returns the raw reply
        /// text.
        /// </summary>
        public async Task<DataServiceResponse<string>> RegisterUserAsync(UserRegistrationData userData)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetRegistrationUri();

                var registrationDto = await Task.Run(() => _mappingService.MapUserRegistrationDto(userData));

                var response = await _httpClientService.PostFormUrlEncodedAsync(endpoint, registrationDto.ToUserRegistrationFormData());

                return new DataServiceResponse<string>(response.Content);
            });

            return result;
        }
        /// <summary>
        /// The timestamp goes into the URI; the JSON reply is parsed and mapped to LiveTileData.
        /// </summary>
        public async Task<DataServiceResponse<LiveTileData>> GetLiveTileInfoAsync(long timestamp)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetLiveTileUri(timestamp);

                var response = await _httpClientService.GetStringAsync(endpoint);

                var dto = await Task.Run(() => JsonConvert.DeserializeObject<LiveTileDataDto>(response.Content));

                var liveTile = await Task.Run(() => _mappingService.MapLiveTileData(dto));

                return new DataServiceResponse<LiveTileData>(liveTile);
            });

            return result;
        }

        /// <summary>
        /// Sends device and screen details to the settings endpoint, maps the Data part of the
        /// reply, and stores the app id it carries.
        /// </summary>
        public async Task<DataServiceResponse<SettingsData>> GetUserSettingsAsync(string sysId, string key, string version,
            double screenWidth, double screenHeight, string os)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetSettingsCall(sysId, key, version, screenWidth, screenHeight, os);

                var response = await _httpClientService.GetStringAsync(endpoint);

                var dto = await Task.Run(() => JsonConvert.DeserializeObject<SettingsRootObjectDto>(response.Content));

                var settingsData = await Task.Run(() => _mappingService.MapSettingsData(dto.Data));

                // A null settings result or an empty id leaves the stored id untouched; only the
                // first id ever received is kept, see SetAppId.
                SetAppId(settingsData?.AppId);

                return new DataServiceResponse<SettingsData>(settingsData);
            });

            return result;
        }

        /// <summary>
        /// All message fields are placed in the URI of a GET request rather than in a body; the
        /// reply text is returned raw.
        /// </summary>
        public async Task<DataServiceResponse<string>> SendMessageAsync(MessageData messageData)
        {
            var result = await RunRequestAndHandleError(async () =>
            {
                var endpoint = _uriBuilderService.GetContactUri(messageData.Name, messageData.Mail, messageData.Subject, messageData.Message, messageData.UserId);

                var response = await _httpClientService.GetStringAsync(endpoint);

                return new DataServiceResponse<string>(response.Content);
            });

            return result;
        }

        /// <summary>
        /// The folder MostRecent and file mostRecent.json must match what GetMostRecentNewsOffline
        /// reads back.
        /// </summary>
        public async Task SaveMostRecentItemsAsync(IEnumerable<ArticleItemBase> mostRecentItems)
        {
            await SaveItemsToStorageAsync(mostRecentItems, "MostRecent", "mostRecent.json");
        }

        /// <summary>
        /// Reads the saved most-recent list; a missing or empty file, or one holding no items,
        /// gives a NotFound error.
        /// </summary>
        private async Task<DataServiceResponse<IEnumerable<ArticleItemBase>>> GetMostRecentNewsOffline()
        {
            var storageItems = await ReadItemsFromStorageAsync("mostRecent.json", "MostRecent");

            // ReadItemsFromStorageAsync already parses NewsItemData, so this cast never changes an
            // element's type.
            var items = storageItems.Cast<NewsItemData>();

            if (items.HasItems()) return new DataServiceResponse<IEnumerable<ArticleItemBase>>(items)
            {
                IsOfflineData = true
            };

            return new DataServiceResponse<IEnumerable<ArticleItemBase>>(new DataServiceError(DataServiceErrorType.NotFound, "No Offline Data available"));
        }

        /// <summary>
        /// Returns all items from the local reading list.
        /// Trys to sync with the remote reading list.
        /// </summary>
        /// <returns></returns>
        public async Task<DataServiceResponse<IEnumerable<ArticleItemBase>>> GetReadingListAsync()
        {
            // The light list in roaming storage is the reference when present: entries missing
            // locally are added as stubs with only id, timestamp, picture and title, and local
            // items absent from it are dropped and their folders deleted. Example: remote {A, B},
            // local {B, C} gives [B, C, A], then C is removed, leaving [B, A]. Without a stored
            // light list the local items come back unchanged.
            var readingListLightReponse = await GetReadingListLightAsync();
            var readingListReponse = await ReadItemsFromStorageAsync("readingList.json", "ReadingList");

            var offlineItems = readingListReponse.ToList();

            if (readingListLightReponse.IsSuccess)
            {
                // Each remote entry is paired with a local item of the same id; only unmatched
                // entries become NewsItemData stubs, which carry no article content.
                var notOfflineAvailable = readingListLightReponse.Response
                    .Select(readListLightItem => new
                    {
                        readListLightItem,
                        itm = offlineItems.FirstOrDefault(rli => rli.ItemId == readListLightItem.Id)
                    })
                    .Where(a => a.itm == null).Select(a => new NewsItemData
                    {
                        ItemId = a.readListLightItem.Id,
                        Timestamp = a.readListLightItem.Timestamp,
                        NewsPic = a.readListLightItem.NewsPicUrl,
                        Title = a.readListLightItem.Title
                    });

                offlineItems.AddRange(notOfflineAvailable);

                // remove items, which are not present on the client id list anymore, which were removed by the reader from the "far end"
                var idsOnRemoteList = readingListLightReponse.Response.Select(a => a.Id);
                // Evaluated lazily after AddRange, so the stubs are included, but they all come
                // from the remote list and are never selected for removal.
                var idsOnLocalList = offlineItems.Select(a => a.ItemId);

                // Except also drops duplicate ids, so each folder is deleted at most once.
                var idsToRemove = idsOnLocalList.Except(idsOnRemoteList)?.ToArray();

                if (idsToRemove.HasItems())
                {
                    offlineItems.RemoveAll(a => idsToRemove.Contains(a.ItemId));

                    // Only the folders are deleted here; readingList.json is not rewritten, so
                    // removed items remain in that file until SaveReadingListAsync runs again.
                    await RemoveReadingListItemsFromStorage(idsToRemove);
                }
            }

            return new DataServiceResponse<IEnumerable<ArticleItemBase>>(offlineItems);
        }

        /// <summary>
        /// Remove the local image folder of all items that were removed by the reader on their other device or via web
        /// </summary>
        /// <param name="idsToRemove">an array of readingList item ids</param>
        /// <returns></returns>
        private async Task RemoveReadingListItemsFromStorage(IEnumerable<string> idsToRemove)
        {
            foreach (var currentItemFolder in idsToRemove)
            {
                // Each deletion has its own try block, so a failure on one id is swallowed and the
                // remaining folders are still deleted.
                try
                {
                    await _storageService.DeleteFolderAsync($"ReadingList\\{currentItemFolder}", StorageTargetType.Local, true);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Writes the light list to roaming storage first, then the full items locally; the light
        /// list holds just enough for GetReadingListAsync to build stubs of items that are not
        /// stored locally.
        /// </summary>
        public async Task SaveReadingListAsync(IEnumerable<ArticleItemBase> readingListItems)
        {
            // Materialized once so the input is enumerated a single time and both saves see the
            // same items.
            var newsItemDatas = readingListItems.ToArray();

            var readingListLight = newsItemDatas.Select(ni => new ReadListLightItem
            {
                Id = ni.ItemId,
                NewsPicUrl = ni.NewsPic,
                Timestamp = ni.Timestamp,
                Title = ni.Title
            });

            await SaveReadingListLightAsync(readingListLight);
            await SaveItemsToStorageAsync(newsItemDatas, "ReadingList", "readingList.json");
        }

        /// <summary>
        /// Clones the items, creates one folder per item id, points the clones' images at those
        /// folders, deletes folders of items no longer in the list and finally writes the clones as
        /// JSON. Example: existing folders X and Y with items Y and Z creates Z and deletes X.
        /// </summary>
        private async Task SaveItemsToStorageAsync(IEnumerable<ArticleItemBase> items, string folderName, string fileName)
        {
            // Listed before any folder is created, so the cleanup below only compares folders that
            // existed at the start.
            var currentItemFolders = await _storageService.GetFoldersAsync(folderName, StorageTargetType.Local);
            var itemIds = new List<string>();

            // The JSON round trip with type names gives deep copies of the concrete types, so
            // rewriting Content to local paths never changes the caller's objects.
            var cloneJson = JsonConvert.SerializeObject(items.ToList(), _jsonSettings);

            var clonedNews = JsonConvert.DeserializeObject<List<ArticleItemBase>>(cloneJson, _jsonSettings);

            foreach (var newsItem in clonedNews)
            {
                itemIds.Add(newsItem.ItemId);

                await _storageService.CreateFolderAsync($"{folderName}\\{newsItem.ItemId}", StorageTargetType.Local);

                // The clone's images are pointed at that folder and downloaded for offline reading.
                await HandleArticleImages(folderName, newsItem);
            }

            // Folder names are item ids, so any folder whose name is not among the saved ids is
            // deleted.
            foreach (var currentItemFolder in currentItemFolders.Where(currentItemFolder => !itemIds.Contains(currentItemFolder)))
            {
                await _storageService.DeleteFolderAsync($"{folderName}\\{currentItemFolder}", StorageTargetType.Local, true);
            }

            // Serialized after the image step, so the stored Content carries the local image
            // paths.
            var serializedContent = JsonConvert.SerializeObject(clonedNews, _jsonSettings);

            await _storageService.WriteStringToStorageAsync(fileName, serializedContent, StorageTargetType.Local, folderName);
        }

        /// <summary>
        /// Missing or empty content gives an empty sequence; otherwise every entry is parsed as
        /// NewsItemData, whichever subclass was saved.
        /// </summary>
        private async Task<IEnumerable<ArticleItemBase>> ReadItemsFromStorageAsync(string fileName, string folderPath)
        {
            var content = await _storageService.ReadStringFromStorageAsync(fileName, StorageTargetType.Local, folderPath);

            return string.IsNullOrEmpty(content) ? Enumerable.Empty<NewsItemData>() : JsonConvert.DeserializeObject<IEnumerable<NewsItemData>>(content);
        }

        /// <summary>
        /// Runs throug all image links inside the content and will replace them with image links that
        /// point to local storage file paths
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private async Task HandleArticleImages(string folderName, ArticleItemBase item)
        {
            // A null item or empty content needs no rewriting and no downloads.
            if (item.IsNull() || item.Content.IsNullOrEmpty()) return;

            var imageList = new List<ImageBase>();
            // Files already on disk for this item, used below to skip images that were downloaded
            // on an earlier save.
            var fileList = await _storageService.GetAllFilesListAsync(StorageTargetType.Local, $"{folderName}\\{item.ItemId}");
            var doc = new HtmlDocument();

            doc.LoadHtml(item.Content);

            // Collects the src value of every img element in the article HTML.
            var imageUrls = doc.DocumentNode.Descendants("img")?.Where(d => d.HasAttributes && d.Attributes.Contains("src"))
                .Select(d => d.Attributes["src"].Value)
                .ToList();

            foreach (var imageUrl in imageUrls)
            {
                // Links matching googleapis or ms-appdata are left alone, as is anything not
                // starting with http; rewritten local links start with the folder name, so an item
                // saved twice is not rewritten again.
                if (Regex.IsMatch(imageUrl, "(googleapis|ms-appdata)") || !imageUrl.StartsWith("http")) continue;

                var img = new UrlImage(item.ItemId, imageUrl);

                // An image already on disk is not queued again, but its link is still rewritten.
                if (!fileList.Contains(img.GetFileName()))
                {
                    imageList.Add(img);
                }

                // Example: for item 42 saved under ReadingList, an http image link becomes
                // ReadingList/42/ followed by that image's file name.
                var storagePath = $"{folderName}/{item.ItemId}/{img.GetFileName()}";

                // Replace rewrites every occurrence of the link in the content, so repeated images
                // point to the same local file.
                item.Content = item.Content.Replace(imageUrl, storagePath);
            }

            if (imageList.HasItems())
            {
                // The call is not awaited, so the save goes on to write the JSON while images may
                // still be downloading, and the returned response is never inspected.
                DownloadImagesForItem(item, imageList, folderName);
            }
        }

        /// <summary>
        /// Loads the list of item ids that was synced on a previous call.
        /// This list will act as the base for following calls to the reading list
        /// </summary>
        /// <returns>an enumerable of cliend ids</returns>
        private async Task<DataServiceResponse<IEnumerable<ReadListLightItem>>> GetReadingListLightAsync()
        {
            // Reads from the root of roaming storage; an empty result means no list was ever
            // saved, which GetReadingListAsync treats as having no remote list to apply.
            var readingListLightJson = await _storageService.ReadStringFromStorageAsync("readingListLight.json",
                StorageTargetType.Roaming, "\\");

            if (!string.IsNullOrEmpty(readingListLightJson))
            {
                var container = await Task.Run(() => JsonConvert.DeserializeObject<ReadingListLightContainer>(readingListLightJson));

                return new DataServiceResponse<IEnumerable<ReadListLightItem>>(container.Items);
            }

            return new DataServiceResponse<IEnumerable<ReadListLightItem>>(new DataServiceError(DataServiceErrorType.NotFound, "No synced reading list available"));
        }

        private async Task SaveReadingListLightAsync(IEnumerable<ReadListLightItem> readingListLightItems)
        {
            // The container overwrites the previous file in full; its Timestamp is the current
            // local time in Unix form.
            var container = new ReadingListLightContainer
            {
                Items = readingListLightItems,
                Timestamp = DateTime.Now.ToUnixTimestamp()
            };

            var readingListLightJson = await Task.Run(() => JsonConvert.SerializeObject(container));

            await _storageService.WriteStringToStorageAsync("readingListLight.json", readingListLightJson, StorageTargetType.Roaming, "\\");
        }

        /// <summary>
        /// Runs a request body and converts exceptions into error responses. The specific catches
        /// must stay above the general one or they would never be reached. HttpRequestException and
        /// WebException become NoConnection, JsonSerializationException becomes
        /// DeserializationFailed, and anything else, including Json.NET's JsonReaderException for
        /// malformed JSON, which is not a JsonSerializationException, becomes Unknown.
        /// </summary>
        private async Task<DataServiceResponse<T>> RunRequestAndHandleError<T>(Func<Task<DataServiceResponse<T>>> request)
        {
            try
            {
                return await request();
            }
            catch (HttpRequestException)
            {
                return new DataServiceResponse<T>(new DataServiceError(DataServiceErrorType.NoConnection, "Request to Endpoint failed"));
            }
            catch (WebException)
            {
                return new DataServiceResponse<T>(new DataServiceError(DataServiceErrorType.NoConnection, "Request to Endpoint failed"));
            }
            catch (JsonSerializationException)
            {
                return new DataServiceResponse<T>(new DataServiceError(DataServiceErrorType.DeserializationFailed, "Deserialization Failed"));
            }
            catch (Exception)
            {
                return new DataServiceResponse<T>(new DataServiceError(DataServiceErrorType.Unknown, "An unexpected error occured"));
            }
        }

        private void SetAppIdFromSettings(IUriBuilderService uriBuilderService)
        {
            // A missing setting returns the empty default, and nothing is passed to the URI
            // builder.
            var appId = _settingsService.GetSetting("SettingsAppId", string.Empty);

            if (appId.IsNeitherNullNorEmpty())
                uriBuilderService.SetAppId(appId);
        }

        /// <summary>
        /// Stores a new app id only if none has been saved yet, so the first id received wins and
        /// later, different ids are ignored. The URI builder is updated only when the id is
        /// actually stored.
        /// </summary>
        private void SetAppId(string appId)
        {
            if (appId.IsNullOrEmpty()) return;

            if (_settingsService.ContainsSetting("SettingsAppId")) return;

            _settingsService.SetSetting("SettingsAppId", appId);
            _uriBuilderService.SetAppId(appId);
        }
    }
}
