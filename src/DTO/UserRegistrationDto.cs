/*
 * IMappingService.MapUserRegistrationDto fills this from UserRegistrationData, whose property
 * names it repeats as they stand.
 */
namespace PelriFen.Core.DTO
{
    /// <summary>
    /// Fields of the registration form.
    /// </summary>
    public class UserRegistrationDto
    {
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// The confirmation fields are plain strings; nothing in this type compares them with
        /// Password or Email.
        /// </summary>
        public string PasswordConfirm { get; set; }
        public string Email { get; set; }
        public string EmailConfirm { get; set; }
        public string Do { get; set; }
        public string HumanVerfiy { get; set; }
        public string QuickRegister { get; set; }
        public string Argee { get; set; }
        public string AppRegister { get; set; }
        public string UserField5 { get; set; }
    }
}
