/*
 * Carries a returned token, a user record array and an error message.
 */
namespace GalveBex.Data.Models
{
    public class AuthenticatedUserModel
    {
        public string? apiToken { get; set; }
        public string[] userrec { get; set; }
        public string? emsg { get; set; }
    }
}
