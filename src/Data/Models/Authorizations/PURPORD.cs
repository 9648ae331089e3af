/*
 * Holds one PURPORD record for an authorization list. It has the same action, PrvLevel, PrvUsers,
 * DrillDownPGM, TimeStamp, PROCTID and IsEditing members as CRSCRPYH, plus order, supplier,
 * allocation, receiver and invoice fields and three excl amounts. Amounts are decimals, and
 * Receivers, Invoices and Attachments are single strings rather than collections.
 */
using System;

namespace GalveBex.Data.Models.Authorizations
{
    public class PURPORD
    { 
        // From PURPORD
        public string AcceptAction { get; set; }
        public string RejectAction { get; set; }
        public string FinalizeAction { get; set; }

        public string ID { get; set; }  
        public string OrderNumber { get; set; }  
        public string REQID { get; set; }  
        public string CreateUser { get; set; }  
        public string Allocation { get; set; }  
        public string Reference { get; set; }  
        public decimal OrdAmtExcl { get; set; }  
        public string Status { get; set; }  
        public string Supplier { get; set; }  
        public string SupplierName { get; set; }  
        public string CRSClerk { get; set; }  
        public DateTime OrderDate { get; set; }  
        public DateTime RequiredDate { get; set; }  
        public string AllocationComp { get; set; }  
        public string AllocationCompDesc { get; set; }  
        public string Receivers { get; set; }  
        public string BatchInvoices { get; set; }  
        public string Invoices { get; set; }  
        public string AllocationDesc { get; set; }  
        public string Comment { get; set; }  
        public decimal AckAmtExcl { get; set; }  
        public decimal InvAmtExcl { get; set; }  
        public DateTime CreateDate { get; set; }  
        public string PrvLevel { get; set; }  
        public string PrvUsers { get; set; }  
        public string PLevel { get; set; }  
        public string PUsers { get; set; }
        public string AuthUser { get; set; }
        /// <summary>
        /// Unlike OrderDate, RequiredDate and CreateDate, AuthDate is nullable, so it can stay null
        /// where those dates fall back to DateTime.MinValue.
        /// </summary>
        public DateTime? AuthDate { get; set; }
        public string Attachments { get; set; }
        public string PoReceiptFiscal { get; set; }
        public string DrillDownPGM { get; set; }
        public string TimeStamp { get; set; }
        public string PROCTID { get; set; }
        public bool IsEditing { get; set; } = false;
    }
}
