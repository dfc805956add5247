/*
 * Holds the user name, user id and password that UserRepository fills in on login.
 */
namespace PelriFen.Core.Model
{
    public class CommentUserData
    {
        public string UserName { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }
    }
}
