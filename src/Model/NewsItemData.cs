/*
 * Adds nothing to ArticleItemBase and only gives news items their own type.
 */
namespace PelriFen.Core.Model
{
    public class NewsItemData:ArticleItemBase
    {
        
    }
}
