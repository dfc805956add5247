// Stand-in for the platform's incrementally loading list: the console's "more" command asks it
// for the next page, as scrolling to the end of the list would.
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PelriFen.Core.Interfaces;
using PelriFen.Core.Model;

namespace PelriFen.Host
{
    public class IncrementalSource : IIncrementalSource
    {
        private readonly ObservableCollection<ArticleItemBase> _items;
        private Func<Task> _loadMoreAsync;

        public IncrementalSource(ObservableCollection<ArticleItemBase> items, Func<Task> loadMoreAsync)
        {
            _items = items;
            _loadMoreAsync = loadMoreAsync;
        }

        /// <summary>
        /// Loads the next page; a disposed source loads nothing.
        /// </summary>
        public Task LoadMoreAsync()
        {
            return _loadMoreAsync == null ? Task.CompletedTask : _loadMoreAsync();
        }

        /// <summary>
        /// A reset list is emptied, to be filled again from its first page.
        /// </summary>
        public void Reset()
        {
            _items.Clear();
        }

        public void Dispose()
        {
            _loadMoreAsync = null;
        }
    }
}
