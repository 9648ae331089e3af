/*
 * Holds one OPSLCMPD record: the item, capacity, instructed and loaded quantities, a seal number
 * and drain-back details. It also records up to two loading locations and up to two returned
 * locations, each returned location with opening and closing meter readings. All quantities are
 * decimals. Unlike the other maintenance models, it has no SQLite key attribute.
 */
namespace GalveBex.Data.Models.Operaitions.Maintenance
{
    public  class OPSLCMPD
    {

        public string TRPITID { get; set; }  
        public string LDCMPID { get; set; }  
        public string Item { get; set; }  
        public decimal Capacity { get; set; }  
        public decimal LdInstrQty { get; set; }  
        public decimal LoadedQty { get; set; }  
        /// <summary>
        /// LdInstrDiff is a stored value; nothing in this class derives it from LdInstrQty and
        /// LoadedQty.
        /// </summary>
        public decimal LdInstrDiff { get; set; }  
        public decimal LOB { get; set; }  
        public string SealNbr { get; set; }  
        public decimal DrainBack { get; set; }  
        public string DrainBackSite { get; set; }  
        public string Notes { get; set; }  
        public decimal PrevLOB { get; set; }  
        public string LdLCSTMID { get; set; }  
        public string FirstLdLoc { get; set; }  
        public decimal FirstLdQty { get; set; }  
        public string SecondLdLoc { get; set; }  
        public decimal SecondLdQty { get; set; }  
        public string ReturnedLCSTMID { get; set; }  
        public string FirstReturnedLoc { get; set; }  
        public decimal FirstOpenMeterRd { get; set; }  
        public decimal FirstCloseMeterRd { get; set; }  
        public decimal FirstReturnedQty { get; set; }  
        public string SecondReturnedLoc { get; set; }  
        public decimal SecondOpenMeterRd { get; set; }  
        public decimal SecondCloseMeterRd { get; set; }  
        public decimal SecondReturnedQty { get; set; }  
        public string ReturnedDelvNbr { get; set; }  
        public string KEYPOS { get; set; }
    }
}
