using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PelriFen.Core.Exceptions;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Utils;

namespace PelriFen.Core.Service.Repositories
{
    /// <summary>
    /// Keeps the reading list in one collection that every load refills, so a page showing it
    /// sees adds and removes; every change is saved through IDataService.
    /// </summary>
    public class ReadingListRepository : IReadingListRepository
    {
        private readonly IDataService _dataService;
        private readonly ArticleItemBaseComparer _comparer = new ArticleItemBaseComparer();
        private ObservableCollection<ArticleItemBase> _readingList;

        public ReadingListRepository(IDataService dataService)
        {
            _dataService = dataService;
        }

        public async Task<ObservableCollection<ArticleItemBase>> GetReadingListAsync()
        {
            var response = await _dataService.GetReadingListAsync();
            if (!response.IsSuccess)
            {
                throw new DataNotAvailableException();
            }

            var items = response.Response.ToList();
            _readingList = _readingList ?? new ObservableCollection<ArticleItemBase>();
            _readingList.Clear();
            foreach (var item in items)
                _readingList.Add(item);

            return _readingList;
        }

        /// <summary>
        /// The stored list is loaded first when it is not loaded yet, so an add never overwrites
        /// it. The item's flag is set once the list is saved.
        /// </summary>
        public async Task AddToReadingListAsync(ArticleItemBase item)
        {
            if (_readingList == null)
                await GetReadingListAsync();

            if (!_readingList.Contains(item, _comparer))
            {
                _readingList.Add(item);
                await _dataService.SaveReadingListAsync(_readingList);
            }

            item.IsOnReadingList = true;
        }

        /// <summary>
        /// Removes the entry with the item's ItemId, which may be another instance than the one
        /// given; the given item's flag is cleared once the list is saved.
        /// </summary>
        public async Task RemoveFromReadingListAsync(ArticleItemBase item)
        {
            if (_readingList == null)
                await GetReadingListAsync();

            var entry = _readingList.FirstOrDefault(i => _comparer.Equals(i, item));
            if (entry != null)
            {
                _readingList.Remove(entry);
                await _dataService.SaveReadingListAsync(_readingList);
            }

            item.IsOnReadingList = false;
        }
    }
}
