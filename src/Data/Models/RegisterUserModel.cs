/*
 * Holds registration details as plain strings: user ID, first and last name, company, cell number,
 * device ID and a type.
 */
using System.ComponentModel.DataAnnotations;

namespace GalveBex.Data.Models
{
    public class RegisterUserModel
    {
        public string UserID { get; set; }

        public string Firstname { get; set; }

        public string Lastname { get; set; }

        public string CompanyName { get; set; }

        public string CellNumber { get; set; }
        public string DeviceID { get; set; }
        public string Type { get; set; }
    }
}
