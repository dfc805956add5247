/*
 * A List<Category> that also carries a group name and id. Its Categories property is independent
 * of the list's own items.
 */
using System.Collections.Generic;

namespace PelriFen.Core.Model
{
    public class CategoryGroupData : List<Category>
    {
        public string CategoryGroupName { get; set; }

        public string CategoryGroupId { get; set; }

        public IEnumerable<Category> Categories { get; set; }
    }
}
