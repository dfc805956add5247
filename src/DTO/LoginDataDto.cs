namespace PelriFen.Core.DTO
{
    /// <summary>
    /// The user that a login returns; the site answers null for a rejected login.
    /// </summary>
    public class LoginDataDto
    {
        public string UserId { get; set; }
        public string UserGroupId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string JoinDate { get; set; }
        public string LastVisit { get; set; }
        public string LastActivity { get; set; }
        public string Posts { get; set; }
        public string PmUnread { get; set; }
    }
}
