namespace PelriFen.Core.DTO
{
    /// <summary>
    /// One news category with its numeric id and name.
    /// </summary>
    public class NewsCategoryDto
    {
        public int Id { get; set; }
        public string Category { get; set; }
    }
}
