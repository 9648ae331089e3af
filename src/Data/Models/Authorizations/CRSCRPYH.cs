/*
 * Holds one CRSCRPYH record for an authorization list. It has accept, reject and finalize action
 * strings, supplier and payment figures, lock and processing user and date fields, and PrvLevel
 * and PrvUsers. Its DateTime members are not nullable, so any date that is not set reads as
 * DateTime.MinValue.
 */
using System;

namespace GalveBex.Data.Models.Authorizations
{
    public class CRSCRPYH
    {
        // From CRSCRPYH
        public string AcceptAction { get; set; }
        public string RejectAction { get; set; }
        public string FinalizeAction { get; set; }
        public string CRPYHID { get; set; }  
        public string BatchDesc { get; set; }  
        public string Supplier { get; set; }  
        public string SupplierName { get; set; }  
        public string SupplierTerms { get; set; }  
        public DateTime TransactionDate { get; set; }  
        public string CPSTA { get; set; }  
        public decimal PaymentAmount { get; set; }  
        public DateTime LockDate { get; set; }  
        public string LockUser { get; set; }  
        public DateTime ProcessedDate { get; set; }  
        public string ProcessedUser { get; set; }  
        public string EntryUser { get; set; }  
        public string PrvLevel { get; set; }  
        public string PrvUsers { get; set; }  
        public decimal TranCount { get; set; } 
        public string DrillDownPGM { get; set; }
        public string TimeStamp { get; set; }
        public string PROCTID{ get; set; }
        /// <summary>
        /// The only member with an initializer; it starts as false.
        /// </summary>
        public bool IsEditing { get; set; } = false;
    }
}
