/*
 * Holds the account data from a successful login. UserRepository keeps it and builds
 * CommentUserData and MailUserData from its Username, UserId, Password and Email. Every value is a
 * string, counts and dates included.
 */
namespace PelriFen.Core.Model
{
    public class LoginData
    {
        public string UserId { get; set; }

        public string UserGroupId { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string Email { get; set; }

        public string JoinDate { get; set; }

        public string LastVisit { get; set; }

        public string LastAcitivity { get; set; }

        public string PostCount { get; set; }

        public string PrivateMessageUnreadCount { get; set; }
    }
}
