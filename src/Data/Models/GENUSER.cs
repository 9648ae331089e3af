/*
 * Plain record of a user's ID, login ID, username, first name, surname and status, all held as
 * strings.
 */
using SQLite;

namespace GalveBex.Data.Models
{
    public class GENUSER
    {
        public string ID { get; set; }
        public string UserID { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string Surname { get; set; }
        public string Status { get; set; }
    }
}
