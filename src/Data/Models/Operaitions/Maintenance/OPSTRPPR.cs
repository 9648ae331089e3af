/*
 * SQLite status row keyed by TRPMSID, so there is one row per TRPMSID. It stores the status date
 * and time as separate strings, along with the status user and KEYPOS.
 */
namespace GalveBex.Data.Models.Operaitions.Maintenance
{
    public  class OPSTRPPR
    {
        // From OPSTRPPR
        public string Status { get; set; }  
        public string StatusDate { get; set; }  
        public string StatusTime { get; set; }  
        public string StatusUser { get; set; }  
        public string KEYPOS { get; set; }
        // To make the ID (primary key)
        [SQLite.PrimaryKey]
        public string TRPMSID { get; set; }
    }
}
