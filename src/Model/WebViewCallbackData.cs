/*
 * Holds string fields for one callback: a Mode, a PostId, clear text, a user name and an image
 * URL.
 */
namespace PelriFen.Core.Model
{
    public class WebViewCallbackData
    {
        public string Mode { get; set; }

        public string PostId { get; set; }

        public string ClearText { get; set; }

        public string UserName { get; set; }

        public string ImageUrl { get; set; }
    }
}
