namespace PelriFen.Core.DTO
{
    /// <summary>
    /// A news article as the site sends it.
    /// </summary>
    public class NewsItemDataDto : ArticleItemData
    {
    }
}
