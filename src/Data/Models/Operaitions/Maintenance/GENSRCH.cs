/*
 * Describes one row of a sqlite-net table keyed by ID, in which every column is a string,
 * including OrderDate and Active. The class has no behaviour, so any meaning of its values comes
 * from the code that fills and reads it.
 */
using SQLite;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalveBex.Data.Models.Operaitions.Maintenance
{
    public class GENSRCH
    {
        [PrimaryKey]
        public string ID { get; set; }
        public string TRSTA { get; set; }
        public string OrderNumber { get; set; }
        public string DeliveryRef { get; set; }
        public string AddRef { get; set; }
        public string OrderDate { get; set; }
        public string Supplier { get; set; }
        public string Customer { get; set; }
        public string FromSiteName { get; set; }
        public string ToSiteName { get; set; }
        public string Active {  get; set; }
        public string RegistrationNumber { get; set; }
        public string FleetNumber { get; set; }
    }
}
