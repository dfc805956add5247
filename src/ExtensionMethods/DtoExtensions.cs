/*
 * Turns comment, registration and forum-thread DTOs into ordered lists of form key/value pairs.
 * Each edit or update variant calls its create method and appends one id pair at the end. A key
 * added to a create method therefore also appears in the matching edit form. Values are passed
 * through unchanged, nulls included.
 */
using System.Collections.Generic;
using PelriFen.Core.DTO;

namespace PelriFen.Core.ExtensionMethods
{
    public static class DtoExtensions
    {
        /// <summary>
        /// Builds ten pairs in a fixed order. PostId is left out, so an insert never sends a post
        /// id.
        /// </summary>
        public static List<KeyValuePair<string, string>> ToInsertCommentFormData(this CommentDto comment)
        {
            var keyValuePairList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("action", comment.Action),
                new KeyValuePair<string, string>("itemid", comment.ItemId),
                new KeyValuePair<string, string>("device", comment.Device),
                new KeyValuePair<string, string>("parentid", comment.ParentId),
                new KeyValuePair<string, string>("appid", comment.AppId),
                new KeyValuePair<string, string>("username", comment.Username),
                new KeyValuePair<string, string>("userid", comment.UserId),
                new KeyValuePair<string, string>("password", comment.Password),
                new KeyValuePair<string, string>("text", comment.Text),
                new KeyValuePair<string, string>("style", comment.Style)
            };
            return keyValuePairList;
        }

        public static List<KeyValuePair<string, string>> ToUpdateCommentFormData(this CommentDto comment)
        {
            // Example: the insert list has ten pairs, and postid is appended as the eleventh.
            var keyValuePairList = comment.ToInsertCommentFormData();
            keyValuePairList.Add(new KeyValuePair<string, string>("postid", comment.PostId));
            return keyValuePairList;
        }

        /// <summary>
        /// Builds eleven pairs with fixed form keys; the key userfield[field5] takes UserField5.
        /// </summary>
        public static List<KeyValuePair<string, string>> ToUserRegistrationFormData(this UserRegistrationDto registrationDto)
        {
            // Both email and emailconfirm take registrationDto.Email, so the two always carry the
            // same value. passwordconfirm comes from its own property, PasswordConfirm.
            var keyValuePairList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("username", registrationDto.Username),
                new KeyValuePair<string, string>("password", registrationDto.Password),
                new KeyValuePair<string, string>("passwordconfirm", registrationDto.PasswordConfirm),
                new KeyValuePair<string, string>("email", registrationDto.Email),
                new KeyValuePair<string, string>("emailconfirm", registrationDto.Email),
                new KeyValuePair<string, string>("do", registrationDto.Do),
                new KeyValuePair<string, string>("humanverify", registrationDto.HumanVerfiy),
                new KeyValuePair<string, string>("quickregister", registrationDto.QuickRegister),
                new KeyValuePair<string, string>("agree", registrationDto.Argee),
                new KeyValuePair<string, string>("appregister",registrationDto.AppRegister),
                new KeyValuePair<string, string>("userfield[field5]", registrationDto.UserField5)
            };
            return keyValuePairList;
        }

        /// <summary>
        /// Builds seven pairs; prefixid is passed through exactly as the DTO holds it.
        /// </summary>
        public static List<KeyValuePair<string, string>> ToNewForumThreadFormData(this ForumThreadDto threadDto)
        {
            var keyValuePairList = new List<KeyValuePair<string, string>>
            {
               new KeyValuePair<string, string>("action", threadDto.Action),
               new KeyValuePair<string, string>("text",threadDto.Text),
               new KeyValuePair<string, string>("username",threadDto.Username),
               new KeyValuePair<string, string>("userid", threadDto.UserId),
               new KeyValuePair<string, string>("title",threadDto.Title),
               new KeyValuePair<string, string>("forumid",threadDto.ForumId),
               new KeyValuePair<string, string>("prefixid",threadDto.PrefixId)
            };
            return keyValuePairList;
        } 

        public static List<KeyValuePair<string, string>> ToEditForumThreadFormData(this ForumThreadDto threadDto)
        {
            // Builds the seven new-thread pairs and appends contentid as the eighth, so an edit
            // sends the same keys plus the content id.
            var keyValuePairList = threadDto.ToNewForumThreadFormData();
            keyValuePairList.Add(new KeyValuePair<string, string>("contentid", threadDto.ContentId));
            return keyValuePairList;
        }
    }
}
