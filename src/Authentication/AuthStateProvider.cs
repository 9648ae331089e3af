/*
 * Supplies Blazor's authentication state from a JWT kept in local storage under "authToken", and
 * lets callers push login or logout changes to subscribed components. GetAuthenticationStateAsync
 * gives an authenticated principal only when the stored token exists, is non-empty and has not yet
 * expired. In every other case the principal is anonymous. The two Notify methods never read or
 * write storage, so the caller must store or remove the token itself, as AuthenticationService
 * does before calling them.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace GalveBex.Authentication
{
    public class AuthStateProvider : AuthenticationStateProvider
    {
        private readonly ILocalStorageService _localStorage;
        public AuthStateProvider(ILocalStorageService localStorage)
        {
            _localStorage = localStorage;
        }
        public async override Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            if ( await _localStorage.GetItemAsync<string>("authToken") != null)
            {
                var saveToken = await _localStorage.GetItemAsync<string>("authToken");
                var identity = new ClaimsIdentity();
                if (!string.IsNullOrEmpty(saveToken))
                {
                    var handler = new JwtSecurityTokenHandler();
                    var tokenContent = handler.ReadJwtToken(saveToken);
                    var claims = tokenContent.Claims;
                    // ValidTo is taken from the exp claim in UTC. An expired token leaves the
                    // identity created above in place, so the user is anonymous even though the
                    // token stays in storage.
                    if (tokenContent.ValidTo > DateTime.UtcNow)
                    {
                        // Passing the authentication type "jwt" is what makes IsAuthenticated
                        // true; a ClaimsIdentity built without one counts as anonymous.
                        identity = new ClaimsIdentity(claims, "jwt");
                    }

                }
                var user = new ClaimsPrincipal(identity);
                return new AuthenticationState(user);
            }
           
            var state = new AuthenticationState(new ClaimsPrincipal());
            return state;
        }

        public void NotifyUserAuthentication(string token)
        {

            // The claims are used as given, with no expiry check, so the caller should pass a
            // token it has just received.
            var authenticatedUser = new ClaimsPrincipal(new ClaimsIdentity(ParseClaimsFromJwt(token), "jwt"));
            var authState = Task.FromResult(new AuthenticationState(authenticatedUser));
            NotifyAuthenticationStateChanged(authState);
        }
        public void NotifyUserLogout()
        {
            var anonymousUser = new ClaimsPrincipal(new ClaimsIdentity());
            var authState = Task.FromResult(new AuthenticationState(anonymousUser));
            NotifyAuthenticationStateChanged(authState);
        }
        private IEnumerable<Claim> ParseClaimsFromJwt(string  jwt)
        {
            var handler = new JwtSecurityTokenHandler();
            var tokenContent = handler.ReadJwtToken(jwt);
            var claims = tokenContent.Claims;
            return claims;
        }
    }
}
