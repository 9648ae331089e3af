/*
 * SQLite status row keyed by TRPSHID, so there is one row per TRPSHID. It stores the status date
 * and time as separate strings, along with the status user and KEYPOS.
 */
namespace GalveBex.Data.Models.Operaitions.Maintenance
{
    public  class OPSSHPPR
    {
        // From OPSSHPPR
        public string Status { get; set; }  
        public string StatusDate { get; set; }  
        public string StatusTime { get; set; }  
        public string StatusUser { get; set; }  

        public string KEYPOS { get; set; }
        // To make the ID (primary key)
        [SQLite.PrimaryKey]
        public string TRPSHID { get; set; }
    }
}
