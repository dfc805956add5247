// Stand-in for the site's web API: a comment that the app has posted, kept in memory.
using System;

namespace PelriFen.Server
{
    public class SiteComment
    {
        public int PostId { get; set; }

        public string ItemId { get; set; }

        public string Username { get; set; }

        public string UserId { get; set; }

        public string Text { get; set; }

        public DateTime Time { get; set; }
    }
}
