/*
 * Holds the user name, user id and email that UserRepository fills in on login.
 */
namespace PelriFen.Core.Model
{
    public class MailUserData
    {
        public string UserName { get; set; }

        public string UserId { get; set; }

        public string EMailAddress { get; set; }
    }
}
