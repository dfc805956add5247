/*
 * Shared observable base for news and forum items. Only IsOnReadingList and IsRead raise
 * PropertyChanged when set; every other property is a plain auto-property, so assigning one raises
 * no change notification by itself. SetIsOnReadingList in ArticleItemBaseExtensionMethods writes
 * the reading-list flag across whole lists.
 */
using GalaSoft.MvvmLight;

namespace PelriFen.Core.Model
{
    public class ArticleItemBase: ObservableObject
    {
        private bool _isOnReadingList;
        private bool _isRead;

        public string ItemId { get; set; }

        public string ContentId { get; set; }

        public string ParentId { get; set; }
        
        public string Title { get; set; }

        public string CommentsCount { get; set; }
        
        public string FormattedDateTime { get; set; }
        
        public string NewsPic { get; set; }
        
        public string Description { get; set; }

        public string Content { get; set; }

        public string Content_Clear { get; set; }

        public string Author { get; set; }

        public string AuthorId { get; set; }

        public string AuthorUrl { get; set; }
        
        public string Keywords { get; set; }
        
        public long Timestamp { get; set; }
        
        public string VideoUrl { get; set; }
        
        public string VideoId { get; set; }
        
        public string LastAuthor { get; set; }
        
        public string LastAuthorName { get; set; }
        
        public long LastAuthorTimestamp { get; set; }
        
        public string Weblink { get; set; }
        
        public bool IsOpen { get; set; }
        
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value does not change.
        /// </summary>
        public bool IsOnReadingList
        {
            get => _isOnReadingList;
            set
            {
                _isOnReadingList = value;
                RaisePropertyChanged("IsOnReadingList");
            }
        }

        public bool IsRead
        {
            get => _isRead;
            set
            {
                _isRead = value;
                RaisePropertyChanged("IsRead");
            }
        }

        /// <summary>
        /// Raises change notifications for Author, Timestamp and LastAuthorTimestamp without
        /// altering any value, so listeners re-read those auto-properties after they were assigned.
        /// No other property is refreshed.
        /// </summary>
        public void UpdateTimestamps()
        {
            RaisePropertyChanged("Author");
            RaisePropertyChanged("Timestamp");
            RaisePropertyChanged("LastAuthorTimestamp");
        }
    }
}
