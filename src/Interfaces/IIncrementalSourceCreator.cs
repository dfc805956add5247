using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces
{
    /// <summary>
    /// Wraps a list of articles so that scrolling calls loadMoreAsync for the next page.
    /// </summary>
    public interface IIncrementalSourceCreator
    {
        IIncrementalSource GetIncrementalArticleSource(ObservableCollection<ArticleItemBase> items, Func<Task> loadMoreAsync);
    }
}
