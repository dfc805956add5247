/*
 * Collects eleven page target names as public string constants; the class has no other members.
 */
namespace PelriFen.Core.Model.Navigation
{
    /// <summary>
    /// These are const, so code in other assemblies that uses them compiles the values in and must
    /// be rebuilt after any value changes.
    /// </summary>
    public class NavigationTarget
    {
        public const string NAVIGATION_TARGET_NEWS_OVERVIEW_PAGE = "NewsOveriewPage";
        public const string NAVIGATION_TARGET_ARTICLE_DETAIL_PAGE = "ArticleDetailPage";
        public const string NAVIGATION_TARGET_NEWS_CATEGORY_PAGE = "NewsCategoryPage";
        public const string NAVIGATION_TARGET_NEWS_CATEGORY_OVERVIEW_PAGE = "NewsCategoryOverviewPage";
        public const string NAVIGATION_TARGET_SEARCH_RESULT_PAGE = "SearchResultPage";
        public const string NAVIGATION_TARGET_READING_LIST_PAGE = "ReadingListPage";
        public const string NAVIGATION_TARGET_FORUM_CATEGORY_OVERVIEW_PAGE = "ForumCategoryOverviewPage";
        public const string NAVIGATION_TARGET_FORUM_OVERVIEW_PAGE = "ForumOverviewPage";
        public const string NAVIGATION_TARGET_FORUM_NEWPOST_PAGE = "ForumNewPostPage";
        public const string NAVIGATION_TARGET_ACCOUNT_PAGE = "AccountPage";
        public const string NAVIGATION_TARGET_SETTINGS_PAGE = "SettingsPage";
    }
}
