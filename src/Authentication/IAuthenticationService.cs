/*
 * Declares asynchronous sign-in, registration, token, version and PIN operations, bound to
 * AuthenticationService in Program; five of the eight return a string.
 */
using GalveBex.Data.Models;

namespace GalveBex.Authentication
{
    public interface IAuthenticationService
    {
        Task<AuthenticatedUserModel> Login(AuthenticationUserModel userForAuthentication);
        Task<string> GetUserRec();
        Task<string> GetUserCredentials();
        Task<string> CheckIfRegistered();
        Task<bool> ValidateToken();
        Task<bool> ValidateVersion();
        Task<string> RegisterDevice(RegisterUserModel rd);
        Task<string> ResetMobiPin(string pin);
    }
}
