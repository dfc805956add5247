// Stand-in for the site's web API: the content of its data file.
using System.Collections.Generic;
using PelriFen.Core.DTO;

namespace PelriFen.Server
{
    public class SiteData
    {
        public NewsCategoryDto[] Categories { get; set; }

        public List<NewsItemDataDto> News { get; set; }

        public ForumCategoryGroupDto[] ForumGroups { get; set; }

        public List<ForumItemDataDto> Threads { get; set; }

        /// <summary>
        /// The site's users; Password holds the MD5 hex of the password.
        /// </summary>
        public LoginDataDto[] Users { get; set; }

        public string Imprint { get; set; }

        public string Terms { get; set; }
    }
}
