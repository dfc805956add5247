// Stand-in for the platform's incrementally loading lists.
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PelriFen.Core.Interfaces;
using PelriFen.Core.Model;

namespace PelriFen.Host
{
    public class IncrementalSourceCreator : IIncrementalSourceCreator
    {
        public IIncrementalSource GetIncrementalArticleSource(ObservableCollection<ArticleItemBase> items, Func<Task> loadMoreAsync)
        {
            // The returned source loads a page only when LoadMoreAsync is called, never on its own
            // as the list scrolls, as the platform's incrementally loading list does.
            return new IncrementalSource(items, loadMoreAsync);
        }
    }
}
