/*
 * Backs an account screen: it holds the sign-in fields, a registration form and the signed-in
 * LoginData, and it exposes commands for login, one-time auto-login, logout, password reset and
 * registration. Login and auto-login both hash the password with MD5 and pass it to the user
 * repository. A non-null result sets LoginData and shows its username as the page header, while a
 * null result restores the default header. A successful manual login stores the plain user name
 * and password under one credential key, which auto-login reads and logout deletes. Setters and
 * the form's change events re-evaluate the commands' CanExecute as fields change.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;
using PelriFen.Core.Common;
using PelriFen.Core.ExtensionMethods;
using PelriFen.Core.Exceptions;
using PelriFen.Core.Interfaces;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;

namespace PelriFen.Core.ViewModel
{
    public class UserViewModel : AsyncViewModelBase
    {
        /// <summary>
        /// Localized header shown whenever nobody is signed in; it is read once in the constructor
        /// and restored by the login, auto-login and logout paths.
        /// </summary>
        private readonly string _defaultPageHeader;
        /// <summary>
        /// Set before any await on the first AutoLoginAsync call, so later calls return at once
        /// whether that attempt succeeded, failed or is still running.
        /// </summary>
        private bool _autoLoginTried;

        private readonly IUserRepository _userRepository;
        private readonly IResourceService _resourceService;
        private readonly IDialogService _dialogService;
        private readonly ILauncherService _launcherService;
        private readonly ISettingsService _settingsService;
        private readonly ICryptoService _cryptoService;

        private string _userName;
        private string _password;
        private string _registrationHtml;
        private LoginData _loginData;
        private string _pageHeader;

        /// <summary>
        /// Each change re-queries CanLogin, so the login command is enabled only when both UserName
        /// and Password are non-empty.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                LoginAsyncCommand.RaiseCanExecuteChange();
                RaisePropertyChanged();
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                LoginAsyncCommand.RaiseCanExecuteChange();
                RaisePropertyChanged();
            }
        }

        public string RegistrationHtml
        {
            get { return _registrationHtml; }
            set
            {
                _registrationHtml = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The constructor subscribes to this initial instance's PropertyChanged; the handler is
        /// not attached to an instance assigned through the setter.
        /// </summary>
        private UserRegistrationData _userRegistrationData = new UserRegistrationData();

        public UserRegistrationData UserRegistrationData
        {
            get { return _userRegistrationData; }
            set
            {
                _userRegistrationData = value;
                RaisePropertyChanged();
            }
        }

        public LoginData LoginData
        {
            get { return _loginData; }
            set
            {
                _loginData = value;
                RaisePropertyChanged();
            }
        }

        public string PageHeader
        {
            get { return _pageHeader; }
            set
            {
                _pageHeader = value;
                RaisePropertyChanged();
            }
        }

        public AsyncRelayCommand LoginAsyncCommand { get; }

        public AsyncRelayCommand AutoLoginAsyncCommand { get; private set; }

        public AsyncRelayCommand ForgotPasswordAsyncCommand { get; private set; }

        public RelayCommand LogoutCommand { get; private set; }

        public AsyncRelayCommand RegisterAsyncCommand { get; }

        public UserViewModel(IUserRepository userRepository, IResourceService resourceService, IDialogService dialogService,
            ILauncherService launcherService, ISettingsService settingsService, ICryptoService cryptoService)
        {
            _userRepository = userRepository;
            _resourceService = resourceService;
            _dialogService = dialogService;
            _launcherService = launcherService;
            _settingsService = settingsService;
            _cryptoService = cryptoService;

            _defaultPageHeader = _resourceService.GetString("AppShellHamburgerButtonAccount/Content");

            LoginAsyncCommand = new AsyncRelayCommand(LoginAsync, CanLogin);
            AutoLoginAsyncCommand = new AsyncRelayCommand(AutoLoginAsync);
            ForgotPasswordAsyncCommand = new AsyncRelayCommand(ForgotPasswordAsync);
            LogoutCommand = new RelayCommand(Logout, false);
            RegisterAsyncCommand = new AsyncRelayCommand(RegisterUserAsync, CanRegister);

            // Any change on the form, including the clearing after registration, re-evaluates
            // CanRegister.
            UserRegistrationData.PropertyChanged += UserRegistrationDataOnPropertyChanged;
        }

        private void UserRegistrationDataOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RegisterAsyncCommand.RaiseCanExecuteChange();
        }

        private bool CanRegister()
        {
            // Only presence is checked here; email format and password match are checked when the
            // command runs, in RegisterUserAsync.
            return UserRegistrationData.Username.IsNeitherNullNorEmpty() &&
                   UserRegistrationData.Email.IsNeitherNullNorEmpty() &&
                   UserRegistrationData.Password.IsNeitherNullNorEmpty() &&
                   UserRegistrationData.PasswordConfirm.IsNeitherNullNorEmpty();
        }

        private bool CanLogin()
        {
            return !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password);
        }

        private async Task LoginAsync()
        {
            IsLoading = true;

            try
            {
                // The repository receives only the hash; the plain Password is kept for the stored
                // credential below.
                var hashedPassword = _cryptoService.ComputeMd5(Password);

                LoginData loginData = await _userRepository.DoUserLoginAsync(UserName, hashedPassword, null);

                // A null result counts as rejected credentials; a connection failure arrives as
                // DataNotAvailableException instead.
                if (loginData != null)
                {
                    LoginData = loginData;
                    PageHeader = LoginData.Username;

                    // The unhashed password is stored so AutoLoginAsync can hash it the same way
                    // later.
                    _settingsService.SetCredential("PelriFenLoginData", UserName, Password);
                }
                else
                {
                    LoginData = null;
                    PageHeader = _defaultPageHeader;

                    await ShowErrorAsync(_resourceService.GetString("LoginErrorMessage"), _resourceService.GetString("LoginErrorTitle"));
                }

                // Reached on success and on rejection only; on the network-error path IsLoading
                // stays true until the user answers the dialog in ShowNetworkError.
                IsLoading = false;
                LoadingMessage = null;
            }
            catch (DataNotAvailableException)
            {
                // Not awaited: ShowNetworkError returns at its first await, so LoginAsync
                // completes while the dialog is still open.
                ShowNetworkError();
            }
        }

        private async Task AutoLoginAsync()
        {
            if (_autoLoginTried)
                return;

            _autoLoginTried = true;

            try
            {
                NetworkCredential credentials = _settingsService.GetCredential("PelriFenLoginData");

                // With no stored credential, the view model stays signed out and shows no dialog.
                if (credentials == null)
                {
                    PageHeader = _defaultPageHeader;
                    return;
                }

                var hashedPassword = _cryptoService.ComputeMd5(credentials.Password);

                var result = await _userRepository.DoUserLoginAsync(credentials.UserName, hashedPassword, null);

                if (result != null)
                {
                    LoginData = result;
                    PageHeader = LoginData.Username;
                }
                else
                {
                    // Unlike LoginAsync, a rejected stored credential shows no error and stays in
                    // settings.
                    LoginData = null;
                    PageHeader = _defaultPageHeader;
                }
            }
            catch (DataNotAvailableException)
            {
                // Could not connect: the screen shows the signed-out header.
                PageHeader = _defaultPageHeader;
            }
        }

        private async Task ForgotPasswordAsync()
        {
            await _launcherService.OpenWebsiteAsync("https://www.forum.example/login.php?do=lostpw");
        }

        private void Logout()
        {
            _userRepository.DoUserLogout();

            // Clearing UserName and Password through their setters also disables the login
            // command.
            LoginData = null;
            UserName = null;
            Password = null;
            PageHeader = _defaultPageHeader;

            // Removing the stored credential leaves AutoLoginAsync nothing to sign in with.
            _settingsService.DeleteCredential("PelriFenLoginData");
        }

        private async Task RegisterUserAsync()
        {
            // The checks stop at the first failure, email format before password match, and leave
            // the form filled so the user can correct it.
            if (!UserRegistrationData.Email.IsValidMailAddress())
            {
                await ShowErrorAsync(_resourceService.GetString("RegisterNoValidMailMessage"), 
                    _resourceService.GetString("RegisterNoValidMailTitle"));
                return;
            }

            // string.Equals here is an ordinal, case-sensitive comparison of the two entries.
            if (!UserRegistrationData.Password.Equals(UserRegistrationData.PasswordConfirm))
            {
                await ShowErrorAsync(_resourceService.GetString("RegisterPasswordMismatchMessage"),
                    _resourceService.GetString("RegisterPasswordMismatchTitle"));
                return;
            }

            // EmailConfirm is copied from Email here rather than entered separately.
            UserRegistrationData.EmailConfirm = UserRegistrationData.Email;

            // The returned HTML is exposed unchanged; the clearing below runs only if this call
            // completes without throwing.
            RegistrationHtml = await _userRepository.RegisterUserAsync(UserRegistrationData);

            // Each assignment raises the form's PropertyChanged, so CanRegister turns false and
            // the register command disables.
            UserRegistrationData.Email = string.Empty;
            UserRegistrationData.Password = string.Empty;
            UserRegistrationData.PasswordConfirm = string.Empty;
            UserRegistrationData.Username = string.Empty;
        }

        /// <summary>
        /// Reload reruns LoginAsync, which can reopen this dialog if the connection still fails;
        /// cancel ends the loading state left on by the failed attempt.
        /// </summary>
        private async void ShowNetworkError()
        {
            if (await _dialogService.ShowMessage(_resourceService.GetString("NetworkErrorMessage"), _resourceService.GetString("NetworkErrorTitle"),
                _resourceService.GetString("NetworkErrorButtonReload"), _resourceService.GetString("NetworkErrorButtonCancel"), null))
            {
                await LoginAsync();
            }
            else
            {
                IsLoading = false;
                LoadingMessage = null;
            }
        }

        /// <summary>
        /// Single-button error dialog shared by login rejection and the registration checks.
        /// </summary>
        private async Task ShowErrorAsync(string message, string title)
        {
            await _dialogService.ShowError(message, title, _resourceService.GetString("MessageButtonOk"), null);
        }
    }
}
