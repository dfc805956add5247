/*
 * Declares loading forum categories as groups, looking one up by numeric id, and a selected
 * category exposed as CurrentCategory with a SelectedCategoryChanged event.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces.Repositories
{
    public interface IForumCategoriesRepository
    {
        Category CurrentCategory { get; }

        event EventHandler<Category> SelectedCategoryChanged;

        Task<ObservableCollection<CategoryGroupData>> GetForumCategoriesAsync();
        void SetSelectedCategory(Category selectedCat);
        Category GetCategoryForId(int id);
    }
}
