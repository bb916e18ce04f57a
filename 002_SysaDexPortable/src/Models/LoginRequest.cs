/*
 * Login payload with the nick or email, password, remember-me flag and device id, plus the members
 * inherited from APIInitialRequests.
 */
namespace SysaDex.Portable.Models
{
    public class LoginRequest : APIInitialRequests
    {
        public string NickoEmail { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }
        public int IdDevice { get; set; }
    }
}
