namespace PelriFen.Core.DTO
{
    /// <summary>
    /// A forum thread as the site sends it.
    /// </summary>
    public class ForumItemDataDto : ArticleItemData
    {
    }
}
