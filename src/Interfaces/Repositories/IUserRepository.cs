/*
 * Declares login, logout and registration, along with the current user's comment and mail data, an
 * IsLoggedIn flag and an OnUserLogin event carrying LoginData.
 */
using System;
using System.Threading.Tasks;
using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces.Repositories
{
    public interface IUserRepository
    {
        CommentUserData CurrentCommentUserData { get; }
        MailUserData CurrentMailUserData { get; }
        bool IsLoggedIn { get; }

        event EventHandler<LoginData> OnUserLogin;

        Task<LoginData> DoUserLoginAsync(string username, string password, string deviceId);
        void DoUserLogout();
        Task<string> RegisterUserAsync(UserRegistrationData userData);
    }
}
