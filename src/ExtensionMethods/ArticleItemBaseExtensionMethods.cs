/*
 * Syncs lists of articles against the reading list, matching items with ArticleItemBaseComparer.
 * SetIsOnReadingList clears every flag and then sets it on matches. CheckOfflineUpdateRequired
 * finds reading-list entries whose Timestamp differs from the matching article and replaces them
 * through the repository.
 */
using System.Collections.Generic;
using System.Linq;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Model;
using PelriFen.Core.Utils;

namespace PelriFen.Core.ExtensionMethods
{
    public static class ArticleItemBaseExtensionMethods
    {
        public static void SetIsOnReadingList(this IEnumerable<ArticleItemBase> articleItemBaseItems, IEnumerable<ArticleItemBase> readingListItems)
        {
            // Materialized once so that the reset and the flagging below act on the same
            // instances, even when the source is a lazy query.
            var articleItemBases = articleItemBaseItems as ArticleItemBase[] ?? articleItemBaseItems.ToArray();

            foreach (var item in articleItemBases)
                item.IsOnReadingList = false;

            // Intersect yields distinct items from the first sequence, so a later item equal to an
            // earlier one under the comparer keeps false.
            var intersection = articleItemBases.Intersect(readingListItems, new ArticleItemBaseComparer()).ToArray();

            foreach (var item in intersection)
                item.IsOnReadingList = true;
        }

        public static async void CheckOfflineUpdateRequired(this IEnumerable<ArticleItemBase> articleItemBaseItems, IEnumerable<ArticleItemBase> readingListItems, IReadingListRepository readingListRepository)
        {
            var readListArray = readingListItems.ToArray();

            var itemsInReadingList = articleItemBaseItems.Intersect(readListArray, new ArticleItemBaseComparer()).ToArray();

            foreach (var item in itemsInReadingList)
            {
                // Example: article ItemId "5" with Timestamp 200 against reading-list entry "5"
                // with Timestamp 100 removes the old entry and then adds the article.
                var readListItem = readListArray.FirstOrDefault(i => (i.ItemId == item.ItemId) && (i.Timestamp != item.Timestamp));

                if (readListItem.IsNull())
                    continue;
                
                await readingListRepository.RemoveFromReadingListAsync(readListItem);
                await readingListRepository.AddToReadingListAsync(item);
            }
        }
    }
}
