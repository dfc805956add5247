using System.Collections.Generic;
using PelriFen.Core.Model;

namespace PelriFen.Core.Utils
{
    /// <summary>
    /// Two items are the same article when their ItemId is the same, whatever instance holds them.
    /// </summary>
    public class ArticleItemBaseComparer : IEqualityComparer<ArticleItemBase>
    {
        public bool Equals(ArticleItemBase x, ArticleItemBase y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.ItemId == y.ItemId;
        }

        public int GetHashCode(ArticleItemBase obj)
        {
            return obj?.ItemId?.GetHashCode() ?? 0;
        }
    }
}
