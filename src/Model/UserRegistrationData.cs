/*
 * Backs the registration form with MVVM Light's ObservableObject. Username, Email, Password and
 * PasswordConfirm are stored through Set, while the remaining fields are plain auto-properties.
 * IMappingService.MapUserRegistrationDto turns it into UserRegistrationDto, whose property names
 * it repeats as they stand.
 */
using GalaSoft.MvvmLight;

namespace PelriFen.Core.Model
{
    /// <summary>
    /// The registration form; the four fields the reader fills in raise change notifications.
    /// </summary>
    public class UserRegistrationData : ObservableObject
    {
        private string _username;
        private string _email;
        private string _password;
        private string _passwordConfirm;

        public string Username
        {
            get => _username;
            // Set raises PropertyChanged only when the new value differs, so assigning the same
            // name again sends no notification.
            set => Set(ref _username, value);
        }

        public string Email
        {
            get => _email;
            set => Set(ref _email, value);
        }

        public string Password
        {
            get => _password;
            set => Set(ref _password, value);
        }

        public string PasswordConfirm
        {
            get => _passwordConfirm;
            set => Set(ref _passwordConfirm, value);
        }

        /// <summary>
        /// EmailConfirm and the properties after it raise no change notification, so a binding to
        /// them does not see a value set in code.
        /// </summary>
        public string EmailConfirm { get; set; }

        public string Do { get; set; }

        public string HumanVerfiy { get; set; }

        public string QuickRegister { get; set; }

        public string Argee { get; set; }

        public string AppRegister { get; set; }

        public string UserField5 { get; set; }
    }
}
