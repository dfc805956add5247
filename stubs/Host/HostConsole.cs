// Stand-in for the app's pages: runs the view models' commands as the pages would, one command
// a line, and prints the page shown after each. The article and settings pages have no view
// model in the app's core, so there a command makes the call that page makes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using PelriFen.Core.Common;
using PelriFen.Core.ExtensionMethods;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Model.Enums;
using PelriFen.Core.ViewModel;
using static PelriFen.Core.Model.Navigation.NavigationTarget;

namespace PelriFen.Host
{
    public class HostConsole
    {
        private const string Help = "Commands: news [CATEGORYID] | categories | category N | forums | forum ID | more | refresh | reload | count | open N | back"
            + " | newthread PREFIX TITLE | TEXT | edit TITLE | TEXT | search QUERY | suggest [TEXT] | readinglist | add N | remove N"
            + " | login USER PASSWORD | logout | register USER MAIL PASSWORD CONFIRM | forgot | tile | comments | comment TEXT"
            + " | preview TEXT | editcomment POSTID TEXT | next | prev | item ID | settings | contact SUBJECT | TEXT | quit";

        private static readonly TimeSpan WaitLimit = TimeSpan.FromSeconds(30);
        private readonly ViewModelLocator _locator;
        private readonly NavigationService _navigation;
        private readonly PageWorkContext _context = new PageWorkContext();
        private readonly TextWriter _output;
        private ArticleItemBase _article;
        private SettingsData _settings;

        public HostConsole(ViewModelLocator locator, NavigationService navigation, TextWriter output)
        {
            _locator = locator;
            _navigation = navigation;
            _output = output;
            // The article page shows whatever article the repositories select.
            Get<INewsItemRepository>().SelectedNewsItemChanged += (sender, item) => _article = item;
            Get<IForumItemRepository>().SelectedNewsItemChanged += (sender, item) => _article = item;
        }

        public async Task RunAsync(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                _output.WriteLine($"> {line}");
                if (!await RunCommandAsync(line)) return;
            }
        }

        /// <summary>
        /// Runs one command to the end of its work, with the dialogs it opens answered, and prints
        /// the page; false for quit.
        /// </summary>
        public async Task<bool> RunCommandAsync(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var verb = parts[0];
            var rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            if (verb == "quit") return false;
            if (verb.Length == 0) return true;
            try
            {
                await _context.RunAsync(() => RunAsync(verb, rest));
                await _navigation.WhenIdleAsync();
                await _context.WhenIdleAsync();
            }
            catch (Exception e)
            {
                _output.WriteLine($"Error: {e.GetType().Name}: {e.Message}");
            }
            PrintPage();
            return true;
        }

        private async Task RunAsync(string verb, string rest)
        {
            var news = _locator.NewsOverview;
            var forum = _locator.ForumOverview;
            var search = _locator.Search;
            var user = _locator.User;
            switch (verb)
            {
                case "news":
                    if (rest.Length == 0)
                    {
                        _navigation.NavigateTo(NAVIGATION_TARGET_NEWS_OVERVIEW_PAGE);
                        break;
                    }
                    await _locator.NewsCategories.GetNewsCategoriesAsyncCommand.ExecuteAsync();
                    _navigation.NavigateTo(NAVIGATION_TARGET_NEWS_CATEGORY_OVERVIEW_PAGE, int.Parse(rest));
                    break;
                case "categories":
                    _navigation.NavigateTo(NAVIGATION_TARGET_NEWS_CATEGORY_PAGE);
                    break;
                case "category":
                    _locator.NewsCategories.SelectCategoryCommand.Execute(_locator.NewsCategories.NewsCategories[int.Parse(rest) - 1]);
                    break;
                case "forums":
                    _navigation.NavigateTo(NAVIGATION_TARGET_FORUM_CATEGORY_OVERVIEW_PAGE);
                    break;
                case "forum":
                    // A forum is chosen on the forum list page.
                    if (_navigation.CurrentPage != NAVIGATION_TARGET_FORUM_CATEGORY_OVERVIEW_PAGE)
                        _navigation.NavigateTo(NAVIGATION_TARGET_FORUM_CATEGORY_OVERVIEW_PAGE);
                    await _navigation.WhenIdleAsync();
                    await _locator.ForumCategories.GetForumCategoriesAsyncCommand.ExecuteAsync();
                    var category = Get<IForumCategoriesRepository>().GetCategoryForId(int.Parse(rest))
                        ?? throw new ArgumentException($"There is no forum {rest}.");
                    // Choosing the forum starts its load through the repository's event.
                    _locator.ForumCategories.SelectCategoryCommand.Execute(category);
                    break;
                case "more":
                    var source = (_navigation.CurrentPage == NAVIGATION_TARGET_FORUM_OVERVIEW_PAGE ? forum.IncrementalArticleRepositorySource
                        : _navigation.CurrentPage == NAVIGATION_TARGET_SEARCH_RESULT_PAGE ? search.IncrementalSearchRepositorySource
                        : IsNewsPage ? news.IncrementalNewsRepositorySource : null) as IncrementalSource;
                    await (source ?? throw new InvalidOperationException("This page has no list that loads more.")).LoadMoreAsync();
                    break;
                case "refresh":
                    await (IsNewsPage ? news.RefreshNewsAsyncCommand : ForumPageCommand(forum.RefreshItemsAsyncCommand)).ExecuteAsync();
                    break;
                case "reload":
                    await (IsNewsPage ? news.ReloadItemsAsyncCommand : ForumPageCommand(forum.ReloadItemsAsyncCommand)).ExecuteAsync();
                    break;
                case "count":
                    news.UpdateNewItemsCountCommand.Execute(null);
                    break;
                case "open":
                    Open(ItemAt(rest));
                    break;
                case "back":
                    _navigation.GoBack();
                    break;
                case "newthread":
                    await NewThreadAsync(rest);
                    break;
                case "edit":
                    await EditThreadAsync(rest);
                    break;
                case "search":
                    await search.SearchAsyncCommand.ExecuteAsync(rest);
                    break;
                case "suggest":
                    await search.GetSearchSuggestionsAsyncCommand.ExecuteAsync();
                    search.FilterSearchSuggestionsCommand.Execute(rest);
                    _output.WriteLine($"Suggestions: {string.Join(", ", search.SearchSuggestions ?? Enumerable.Empty<string>())}");
                    break;
                case "readinglist":
                    _navigation.NavigateTo(NAVIGATION_TARGET_READING_LIST_PAGE);
                    break;
                case "add":
                case "remove":
                    var item = ItemAt(rest);
                    var readingList = _locator.ReadingList;
                    // The reading list is saved before the item's mark changes.
                    await RunAndWaitForChange(item, nameof(item.IsOnReadingList), () =>
                        (verb == "add" ? readingList.AddToReadingListCommand : readingList.RemoveFromReadingListCommand).Execute(item));
                    break;
                case "login":
                    ShowAccountPage();
                    var login = rest.Split(' ');
                    user.UserName = login[0];
                    user.Password = login.Length > 1 ? login[1] : null;
                    await user.LoginAsyncCommand.ExecuteAsync();
                    break;
                case "logout":
                    ShowAccountPage();
                    user.LogoutCommand.Execute(null);
                    break;
                case "register":
                    ShowAccountPage();
                    var fields = rest.Split(' ');
                    var registration = user.UserRegistrationData;
                    registration.Username = fields[0];
                    registration.Email = fields.ElementAtOrDefault(1);
                    registration.Password = fields.ElementAtOrDefault(2);
                    registration.PasswordConfirm = fields.ElementAtOrDefault(3);
                    await user.RegisterAsyncCommand.ExecuteAsync();
                    break;
                case "forgot":
                    ShowAccountPage();
                    await user.ForgotPasswordAsyncCommand.ExecuteAsync();
                    break;
                case "tile":
                    await _locator.LiveTile.GetLiveTileInfoAsyncCommand.ExecuteAsync();
                    var tile = _locator.LiveTile.LiveTileData;
                    _output.WriteLine($"Live tile: {tile?.Counter} new article(s) {tile?.Title}");
                    break;
                case "comments":
                    var comments = await Get<ICommentsRepository>().GetCommentsAsync(Article.ItemId, Get<IUserRepository>().CurrentCommentUserData?.UserId);
                    _output.WriteLine(comments.CommentsAsHtml);
                    break;
                case "comment":
                    _output.WriteLine((await Get<ICommentsRepository>().PostCommentAsync(NewComment("comment", rest))).CommentsAsHtml);
                    break;
                case "preview":
                    _output.WriteLine((await Get<ICommentsRepository>().GetCommentHtmlPreviewAsync(NewComment("preview", rest))).CommentsAsHtml);
                    break;
                case "editcomment":
                    var edit = rest.Split(new[] { ' ' }, 2);
                    var changed = NewComment("editcomment", edit.ElementAtOrDefault(1));
                    changed.PostId = edit[0];
                    _output.WriteLine((await Get<ICommentsRepository>().UpdateCommentAsync(changed)).CommentsAsHtml);
                    break;
                case "next":
                    if (!await Get<INewsItemRepository>().SelectNextItem()) _output.WriteLine("There is no next article.");
                    break;
                case "prev":
                    if (!Get<INewsItemRepository>().SelectPreviousItem()) _output.WriteLine("There is no previous article.");
                    break;
                case "item":
                    var single = await Get<IDataService>().GetSingleItemAsync(rest);
                    if (!single.IsSuccess) throw new ArgumentException($"There is no article {rest}.");
                    _article = single.Response;
                    _navigation.NavigateTo(NAVIGATION_TARGET_ARTICLE_DETAIL_PAGE);
                    break;
                case "settings":
                    _navigation.NavigateTo(NAVIGATION_TARGET_SETTINGS_PAGE);
                    _settings = await Get<ISettingsRepository>().GetUserSettingsAsync(Environment.MachineName, "pelrifen-host",
                        typeof(ViewModelLocator).Assembly.GetName().Version.ToString(), 1280, 720, "Console host");
                    break;
                case "contact":
                    var message = rest.Split(new[] { '|' }, 2);
                    var sender = Get<IUserRepository>().CurrentMailUserData;
                    var answer = await Get<ISettingsRepository>().SendMessageAsync(new MessageData
                    {
                        Name = sender?.UserName ?? "Guest", Mail = sender?.EMailAddress ?? string.Empty, UserId = sender?.UserId,
                        Subject = message[0].Trim(), Message = message.ElementAtOrDefault(1)?.Trim() ?? string.Empty
                    });
                    _output.WriteLine(answer ?? "The message could not be sent.");
                    break;
                default:
                    _output.WriteLine(Help);
                    break;
            }
        }

        private bool IsNewsPage => _navigation.CurrentPage == NAVIGATION_TARGET_NEWS_OVERVIEW_PAGE
            || _navigation.CurrentPage == NAVIGATION_TARGET_NEWS_CATEGORY_OVERVIEW_PAGE;

        private ArticleItemBase Article => _article ?? throw new InvalidOperationException("No article is open.");

        private AsyncRelayCommand ForumPageCommand(AsyncRelayCommand command)
        {
            return _navigation.CurrentPage == NAVIGATION_TARGET_FORUM_OVERVIEW_PAGE
                ? command
                : throw new InvalidOperationException("This page has no list to refresh or reload.");
        }

        /// <summary>
        /// The page's list, or the open article on the article page.
        /// </summary>
        private IList<ArticleItemBase> ShownItems
        {
            get
            {
                switch (_navigation.CurrentPage)
                {
                    case NAVIGATION_TARGET_FORUM_OVERVIEW_PAGE:
                        return _locator.ForumOverview.ForumItems;
                    case NAVIGATION_TARGET_SEARCH_RESULT_PAGE:
                        return _locator.Search.SearchItems;
                    case NAVIGATION_TARGET_READING_LIST_PAGE:
                        return _locator.ReadingList.ReadingListItems;
                    case NAVIGATION_TARGET_ARTICLE_DETAIL_PAGE:
                        return new[] { Article };
                    default:
                        return IsNewsPage ? _locator.NewsOverview.NewsItems : null;
                }
            }
        }

        private ArticleItemBase ItemAt(string number)
        {
            var items = ShownItems ?? throw new InvalidOperationException("This page shows no articles.");
            var index = _navigation.CurrentPage == NAVIGATION_TARGET_ARTICLE_DETAIL_PAGE && number.Length == 0 ? 1 : int.Parse(number);
            return index >= 1 && index <= items.Count ? items[index - 1] : throw new ArgumentException($"There is no item {number}.");
        }

        private void Open(ArticleItemBase item)
        {
            switch (_navigation.CurrentPage)
            {
                case NAVIGATION_TARGET_FORUM_OVERVIEW_PAGE:
                    _locator.ForumOverview.SelectItemCommand.Execute(item);
                    break;
                case NAVIGATION_TARGET_SEARCH_RESULT_PAGE:
                    _locator.Search.SelectSearchItemCommand.Execute(item);
                    break;
                case NAVIGATION_TARGET_READING_LIST_PAGE:
                    _locator.ReadingList.SelectArticleCommand.Execute(item);
                    break;
                default:
                    _locator.NewsOverview.SelectNewsItemCommand.Execute(item);
                    break;
            }
        }

        private async Task NewThreadAsync(string rest)
        {
            var forum = _locator.ForumOverview;
            var parts = rest.Split(new[] { ' ' }, 2);
            var text = parts.ElementAtOrDefault(1)?.Split(new[] { '|' }, 2) ?? new string[0];
            // The forum page offers its new-thread button only to a signed-in reader.
            if (!forum.CanStartNewForumPost) throw new InvalidOperationException("Sign in first.");
            // A second try on the new-thread page keeps the thread that page holds.
            if (_navigation.CurrentPage != NAVIGATION_TARGET_FORUM_NEWPOST_PAGE)
                forum.StartAddingNewForumPostCommand.Execute(null);
            forum.SelectedForumPrefix = (ForumPrefix)Enum.Parse(typeof(ForumPrefix), parts[0], true);
            forum.NewForumThreadData.Title = text.ElementAtOrDefault(0)?.Trim();
            forum.NewForumThreadData.Text = text.ElementAtOrDefault(1)?.Trim();
            await forum.AddNewForumPostAsyncCommand.ExecuteAsync();
        }

        private async Task EditThreadAsync(string rest)
        {
            var thread = Article as ForumItemData ?? throw new InvalidOperationException("The open article is not a forum thread.");
            var user = Get<IUserRepository>().CurrentCommentUserData ?? throw new InvalidOperationException("Sign in first.");
            var text = rest.Split(new[] { '|' }, 2);
            var forum = _locator.ForumOverview;
            var saved = await Get<IForumItemRepository>().EditForumThreadAsync(new ForumThreadData
            {
                Action = "editthread", ContentId = thread.ContentId, ForumId = forum.SelectedCategory?.Id.ToString(),
                Username = user.UserName, UserId = user.UserId, Title = text[0].Trim(), Text = text.ElementAtOrDefault(1)?.Trim(),
                PrefixId = forum.SelectedForumPrefix.ToPrefixId()
            });
            thread.Title = saved.Title;
            thread.Content = saved.Text;
        }

        private CommentData NewComment(string action, string text)
        {
            var user = Get<IUserRepository>().CurrentCommentUserData;
            return new CommentData
            {
                Action = action, ItemId = Article.ItemId, AppId = Get<ISettingsService>().GetSetting("SettingsAppId", string.Empty),
                Username = user?.UserName, UserId = user?.UserId, Password = user?.Password, Text = text
            };
        }

        private void ShowAccountPage()
        {
            if (_navigation.CurrentPage != NAVIGATION_TARGET_ACCOUNT_PAGE)
                _navigation.NavigateTo(NAVIGATION_TARGET_ACCOUNT_PAGE);
        }

        private void PrintPage()
        {
            switch (_navigation.CurrentPage)
            {
                case NAVIGATION_TARGET_NEWS_CATEGORY_PAGE:
                    var categories = _locator.NewsCategories;
                    PrintTitle("News categories");
                    var number = 0;
                    foreach (var category in categories.NewsCategories ?? Enumerable.Empty<Category>())
                        _output.WriteLine($" {++number}. {category.CategoryName}");
                    PrintLoading(categories);
                    break;
                case NAVIGATION_TARGET_FORUM_CATEGORY_OVERVIEW_PAGE:
                    PrintTitle("Forums");
                    foreach (var group in _locator.ForumCategories.ForumCategories ?? Enumerable.Empty<CategoryGroupData>())
                    {
                        _output.WriteLine($" {group.CategoryGroupName}");
                        foreach (var category in group.Categories)
                            _output.WriteLine($"   {category.Id}: {category.CategoryName}");
                    }
                    PrintLoading(_locator.ForumCategories);
                    break;
                case NAVIGATION_TARGET_FORUM_OVERVIEW_PAGE:
                    var forum = _locator.ForumOverview;
                    PrintTitle(forum.SelectedCategory?.CategoryName);
                    PrintItems(forum.ForumItems);
                    PrintLoading(forum);
                    break;
                case NAVIGATION_TARGET_FORUM_NEWPOST_PAGE:
                    var thread = _locator.ForumOverview.NewForumThreadData;
                    PrintTitle($"New thread in {_locator.ForumOverview.SelectedCategory?.CategoryName}");
                    _output.WriteLine($" {_locator.ForumOverview.SelectedForumPrefix}: {thread?.Title}");
                    _output.WriteLine($" {thread?.Text}");
                    break;
                case NAVIGATION_TARGET_SEARCH_RESULT_PAGE:
                    var search = _locator.Search;
                    PrintTitle(search.PageTitle);
                    if (search.IsEmptySearch) _output.WriteLine(" Nothing found.");
                    PrintItems(search.SearchItems);
                    PrintLoading(search);
                    break;
                case NAVIGATION_TARGET_READING_LIST_PAGE:
                    var readingList = _locator.ReadingList;
                    PrintTitle("Reading list");
                    if (readingList.IsEmptyReadingList) _output.WriteLine(" The reading list is empty.");
                    PrintItems(readingList.ReadingListItems);
                    PrintLoading(readingList);
                    break;
                case NAVIGATION_TARGET_ARTICLE_DETAIL_PAGE:
                    PrintTitle(_article?.Title);
                    if (_article == null) break;
                    _output.WriteLine($" {_article.Author}, {_article.FormattedDateTime}{(_article.IsOnReadingList ? "  [reading list]" : string.Empty)}");
                    _output.WriteLine($" {_article.Content}");
                    break;
                case NAVIGATION_TARGET_ACCOUNT_PAGE:
                    var user = _locator.User;
                    PrintTitle(user.PageHeader);
                    _output.WriteLine(user.LoginData == null ? " Not signed in." : $" Signed in as {user.LoginData.Username} ({user.LoginData.Email}).");
                    if (user.RegistrationHtml != null) _output.WriteLine($" {user.RegistrationHtml}");
                    PrintLoading(user);
                    break;
                case NAVIGATION_TARGET_SETTINGS_PAGE:
                    PrintTitle("Settings");
                    if (_settings == null) break;
                    _output.WriteLine($" App id {_settings.AppId}, server time {_settings.Time}");
                    _output.WriteLine($" {_settings.SettingsInfoLabel}");
                    break;
                default:
                    var news = _locator.NewsOverview;
                    PrintTitle(news.PageTitle ?? news.CurrentCategory?.CategoryName);
                    PrintItems(news.NewsItems);
                    PrintLoading(news);
                    if (news.NewItemsCount != null) _output.WriteLine($" New articles: {news.NewItemsCount}");
                    break;
            }
        }

        private void PrintTitle(string title)
        {
            _output.WriteLine($"== {title} ==");
        }

        private void PrintItems(IEnumerable<ArticleItemBase> items)
        {
            var number = 0;
            foreach (var item in items?.ToList() ?? new List<ArticleItemBase>())
                _output.WriteLine($" {++number}. {item.Title}  ({item.FormattedDateTime}){(item.IsOnReadingList ? "  [reading list]" : string.Empty)}");
        }

        private void PrintLoading(AsyncViewModelBase viewModel)
        {
            if (viewModel.LoadingMessage != null) _output.WriteLine($" {viewModel.LoadingMessage}");
        }

        /// <summary>
        /// Runs a command that starts its work without returning it, and waits until the work
        /// ends in the change of the property.
        /// </summary>
        private static async Task RunAndWaitForChange(INotifyPropertyChanged source, string property, Action run)
        {
            var changed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (e.PropertyName == property) changed.TrySetResult(true);
            };
            source.PropertyChanged += handler;
            try
            {
                run();
                await Task.WhenAny(changed.Task, Task.Delay(WaitLimit));
            }
            finally
            {
                source.PropertyChanged -= handler;
            }
        }

        private static T Get<T>()
        {
            return SimpleIoc.Default.GetInstance<T>();
        }
    }
}
