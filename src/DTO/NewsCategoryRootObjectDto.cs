namespace PelriFen.Core.DTO
{
    /// <summary>
    /// Top-level object of the news category json.
    /// </summary>
    public class NewsCategoryRootObjectDto
    {
        public NewsCategoryGroupDto[] NewsCategoryGroups { get; set; }
    }
}
