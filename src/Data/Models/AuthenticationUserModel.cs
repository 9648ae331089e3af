/*
 * Holds a user ID and password, each marked required with its own validation message for form
 * checks.
 */
using System.ComponentModel.DataAnnotations;

namespace GalveBex.Data.Models
{
    public class AuthenticationUserModel
    {
        [Required(ErrorMessage = "UserID is required")]
        public string UserID { get; set; }

        [Required(ErrorMessage = "Password is required")]
        public string Password { get; set; }
    }
}
