/*
 * Adds nothing to ArticleItemBase and only gives forum items their own type.
 */
namespace PelriFen.Core.Model
{
    public class ForumItemData:ArticleItemBase
    {
    }
}
