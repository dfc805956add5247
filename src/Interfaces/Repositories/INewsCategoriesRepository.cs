/*
 * Declares loading the news categories, looking one up by numeric id, and a selected category
 * exposed as CurrentCategory with a SelectedCategoryChanged event.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces.Repositories
{
    public interface INewsCategoriesRepository
    {
        Category CurrentCategory { get; }

        event EventHandler<Category> SelectedCategoryChanged;

        Category GetCategoryForId(int id);
        Task<ObservableCollection<Category>> GetNewsCategoriesAsync();
        void SetSelectedCategory(Category selectedCat);
    }
}
