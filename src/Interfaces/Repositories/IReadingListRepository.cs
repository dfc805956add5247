using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces.Repositories
{
    /// <summary>
    /// The reader's saved articles, kept for offline reading.
    /// </summary>
    public interface IReadingListRepository
    {
        Task<ObservableCollection<ArticleItemBase>> GetReadingListAsync();
        Task AddToReadingListAsync(ArticleItemBase item);
        Task RemoveFromReadingListAsync(ArticleItemBase item);
    }
}
