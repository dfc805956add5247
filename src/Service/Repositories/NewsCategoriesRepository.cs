/*
 * Loads the flat list of news categories, caches it for id lookups and tracks the selected
 * category. GetNewsCategoriesAsync must succeed before GetCategoryForId can find anything, and
 * every selection raises SelectedCategoryChanged.
 */
using PelriFen.Core.ExtensionMethods;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Service.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PelriFen.Core.Exceptions;

namespace PelriFen.Core.Service.Repositories
{
    public class NewsCategoriesRepository : INewsCategoriesRepository
    {
        private readonly IDataService _dataService;
        private ObservableCollection<Category> _currentCategories;
        private Category _selectedCategory;
        public Category CurrentCategory => _selectedCategory;

        public Category GetCategoryForId(int id)
        {
            // Returns null if categories were never loaded or none has the id; with duplicate ids
            // the first in list order wins.
            return _currentCategories?.FirstOrDefault(c => c.Id == id);
        }

        public event EventHandler<Category> SelectedCategoryChanged;

        public NewsCategoriesRepository(IDataService dataService)
        {
            _dataService = dataService;
        }

        public async Task<ObservableCollection<Category>> GetNewsCategoriesAsync()
        {
            DataServiceResponse<IEnumerable<Category>> response = await _dataService.GetNewsCategoriesAsync();
            if(!response.IsSuccess)
            {
                throw new DataNotAvailableException();
            }

            // A failed fetch throws above, so the previous cache survives it.
            _currentCategories = response.Response.ToObservableCollection();
            return _currentCategories;
        }

        public void SetSelectedCategory(Category selectedCat)
        {
            _selectedCategory = selectedCat;
            // Raised on every call, including repeated or null selections.
            SelectedCategoryChanged?.Invoke(this, _selectedCategory);
        }
    }
}
