/*
 * Pairs an integer Id with a CategoryName string.
 */
namespace PelriFen.Core.Model
{
    public class Category
    {
        public int Id { get; set; }
        public string CategoryName { get; set; }
    }
}
