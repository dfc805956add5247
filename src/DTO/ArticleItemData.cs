/*
 * Holds one article or forum entry as a plain property bag with no logic. Every field is a string
 * except Timestamp and LastAuthorTimestamp, which are longs, so each value keeps whatever format
 * its source gave it.
 */
namespace PelriFen.Core.DTO
{
    public class ArticleItemData
    {
        public string VideoId { get; set; }
        public string VideoUrl { get; set; }
        public string Index { get; set; }
        public string Number { get; set; }
        public string CategoryId { get; set; }
        public string ItemId { get; set; }
        public string ForumId { get; set; }
        public string ContentId {get; set;}
        public string ParentId {get; set;}
        public string Title {get; set;}
        public string Comments {get; set;}
        public string Published {get; set;}
        /// <summary>
        /// Numeric here, while Published and Updated stay strings, so comparing or sorting by time
        /// should use this field.
        /// </summary>
        public long Timestamp {get; set;}
        public string Updated {get; set;}
        public string NewsPic {get; set;}
        public string Description {get; set;}
        public string Description_Small {get; set;}
        public string Content {get; set;}
        public string Content_Clear {get; set;}
        public string Weblink_Hidden {get; set;}
        public string Weblink {get; set;}
        public string WeblinkText {get; set;}
        public string Author {get; set;}
        public string LastAuthor {get; set;}
        public string AuthorId {get; set;}
        public string AuthorUrl {get; set;}
        public string VideoLink {get; set;}
        public string TagList {get; set;}
        public string PrefixName {get; set;}
        public string PrefixContent {get; set;}
        public string PrefixIndex {get; set;}
        public string Keywords {get; set;}
        public string LastAuthorName {get; set;}
        public long LastAuthorTimestamp {get; set;}
        /// <summary>
        /// This is a string, while the matching ArticleItemBase.IsOpen is a bool.
        /// </summary>
        public string Open {get; set;}
    }
}
