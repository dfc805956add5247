/*
 * Top-level JSON object whose "Groups" array Newtonsoft.Json maps to ForumCategoryGroupsDto.
 */
using Newtonsoft.Json;

namespace PelriFen.Core.DTO
{
    public class ForumCategoryRootObjectDto
    {
        [JsonProperty("Groups")]
        public ForumCategoryGroupDto[] ForumCategoryGroupsDto { get; set; }
    }
}
