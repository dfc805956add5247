/*
 * Keeps the signed-in user's state on top of IDataService. A login awaits the data service. Only
 * on success does it store the LoginData, set IsLoggedIn, build CommentUserData and MailUserData,
 * and then raise OnUserLogin. A failed login returns null and leaves the earlier state as it was.
 * Logout clears the flag and both derived objects, and registration passes through to the data
 * service, turning failure into RegistrationFailedException.
 */
using System;
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Service.Utils;
using PelriFen.Core.Exceptions;

namespace PelriFen.Core.Service.Repositories
{
    public class UserRepository : IUserRepository
    {
        private readonly IDataService _dataService;

        private LoginData _currentLoginData;

        public CommentUserData CurrentCommentUserData { get; private set; }

        public MailUserData CurrentMailUserData { get; private set; }

        public bool IsLoggedIn { get; private set; }

        public UserRepository(IDataService dataService)
        {
            _dataService = dataService;
        }

        public event EventHandler<LoginData> OnUserLogin;

        public async Task<LoginData> DoUserLoginAsync(string username, string password, string deviceId)
        {
            var loginData = await _dataService.DoUserLoginAsync(username, password, deviceId);

            // A failed login returns null rather than throwing, unlike RegisterUserAsync, so
            // callers must check for null.
            if (!loginData.IsSuccess)
                return null;

            _currentLoginData = loginData.Response;
            IsLoggedIn = true;

            CurrentCommentUserData = new CommentUserData
            {
                UserName = _currentLoginData.Username,
                UserId = _currentLoginData.UserId,
                Password = _currentLoginData.Password
            };

            CurrentMailUserData = new MailUserData
            {
                UserName = _currentLoginData.Username,
                UserId = _currentLoginData.UserId,
                EMailAddress = _currentLoginData.Email
            };

            // Raised last, so handlers already see IsLoggedIn and both user objects set; they
            // receive the same LoginData instance that is returned.
            OnUserLogin?.Invoke(this, _currentLoginData);

            return _currentLoginData;
        }

        public void DoUserLogout()
        {
            IsLoggedIn = false;
            CurrentCommentUserData = null;
            CurrentMailUserData = null;
        }

        public async Task<string> RegisterUserAsync(UserRegistrationData userData)
        {
            var registrationHtmlResponse = await _dataService.RegisterUserAsync(userData);

            // On success, the response string is returned as is.
            if (registrationHtmlResponse.IsSuccess)
                return registrationHtmlResponse.Response;

            throw new RegistrationFailedException();
        }
    }
}
