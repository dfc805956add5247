/*
 * Holds a group of forums; Newtonsoft.Json fills its array from the JSON key "Foren".
 */
using Newtonsoft.Json;

namespace PelriFen.Core.DTO
{
    public class ForumCategoryGroupDto
    {
        public string GroupId { get; set; }
        public string Title { get; set; }

        [JsonProperty("Foren")]
        public ForumCategoryDto[] ForumCategoryDto { get; set; }
    }
}
