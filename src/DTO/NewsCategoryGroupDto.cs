/*
 * One group of news categories inside NewsCategoryRootObjectDto's array.
 */
namespace PelriFen.Core.DTO
{
    public class NewsCategoryGroupDto
    {
        public NewsCategoryDto[] NewsCategories { get; set; }
    }
}
