/*
 * Loads grouped forum categories from the data service, caches the latest groups for id lookups
 * and tracks which category is selected. GetForumCategoriesAsync must succeed before
 * GetCategoryForId can find anything, while setting the selection works on its own.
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
    public class ForumCategoriesRepository : IForumCategoriesRepository
    {
        private readonly IDataService _dataService;
        private ObservableCollection<CategoryGroupData> _currentCategories;
        private Category _selectedCategory;

        public Category CurrentCategory => _selectedCategory;

        public event EventHandler<Category> SelectedCategoryChanged;

        public ForumCategoriesRepository(IDataService dataService)
        {
            _dataService = dataService;
        }

        public async Task<ObservableCollection<CategoryGroupData>> GetForumCategoriesAsync()
        {
            DataServiceResponse<IEnumerable<CategoryGroupData>> response = await _dataService.GetForumCategoriesAsync();
            if(!response.IsSuccess)
            {
                // A failed fetch throws before the cache is touched, so the groups from an earlier
                // successful call stay available for lookups.
                throw new DataNotAvailableException();
            }

            _currentCategories = response.Response.ToObservableCollection();
            return _currentCategories;
        }

        public void SetSelectedCategory(Category selectedCat)
        {
            _selectedCategory = selectedCat;
            // Raised on every call, even when the same or a null category is set again.
            SelectedCategoryChanged?.Invoke(this, _selectedCategory);
        }

        public Category GetCategoryForId(int id)
        {
            // Searches the categories of all groups in group order and returns the first with a
            // matching id, or null when nothing has been fetched yet or no id matches. For
            // example, groups {1, 2} and {3} with id 3 yield the category from the second group.
            return _currentCategories?.SelectMany(c => c.Categories)?.FirstOrDefault(c => c.Id == id);
        }
    }
}
