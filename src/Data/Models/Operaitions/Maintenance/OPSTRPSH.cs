/*
 * Describes one row of a sqlite-net table keyed by the string ID, carrying customer, order,
 * load-time, odometer, paired From and To address, weight, area, audit and flag values. No
 * property computes from another, so totals and flag pairs agree only as far as the writing code
 * keeps them in step. OfflineOPSTRPSH declares the same properties, but sqlite-net names a table
 * after its class, so the two classes map to separate tables.
 */
using SQLite;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalveBex.Data.Models.Operaitions.Maintenance
{
    public class OPSTRPSH
    {
        /// <summary>
        /// [PrimaryKey] makes ID the table key, so a plain insert of a second row with the same ID
        /// fails on the key constraint, while an insert-or-replace overwrites the existing row.
        /// </summary>
        [PrimaryKey]
        public string ID { get; set; }
        public string CUSTMID { get; set; }
        public string CustomerName { get; set; }
        public string SHSTA { get; set; }
        public string CustomerEmail { get; set; }
        /// <summary>
        /// The load dates and times are strings, not DateTime, so they compare as text and sort by
        /// time only if every value uses one fixed-width, year-first format.
        /// </summary>
        public string LdStartDate { get; set; }
        public string LdStartArrTime { get; set; }
        public string LdStartDepTime { get; set; }
        public string LdStartDurTime { get; set; }
        public string LdEndDate { get; set; }
        public string LdEndArrTime { get; set; }
        public string LdEndDepTime { get; set; }
        public string LdEndDurTime { get; set; }
        /// <summary>
        /// StartODO, EndODO and ActualKM are stored independently, and nothing here derives
        /// ActualKM: a row with StartODO 1000 and EndODO 1250 keeps whatever ActualKM was set
        /// rather than 250.
        /// </summary>
        public decimal StartODO { get; set; }
        public decimal EndODO { get; set; }
        public decimal ActualKM { get; set; }
        public string OrderDate { get; set; }
        public string BulkOrdNbr { get; set; }
        public string OrderNbr { get; set; }
        public string BILTP { get; set; }
        public string PRVBILTP { get; set; }
        public string BILRT { get; set; }
        public string TRPRC { get; set; }
        public string TRPRQ { get; set; }
        public string LaneBilling { get; set; }
        public string LTYPE { get; set; }
        public string VHTYP { get; set; }
        public string LACHG { get; set; }
        /// <summary>
        /// Unset value-type properties take their defaults, so a new instance saved as is stores
        /// false for the bools, 0 for the ints and decimals and DateTime.MinValue for the
        /// DateTimes. The table can't tell these apart from values set on purpose.
        /// </summary>
        public bool CloseShipment { get; set; }
        public bool Approval { get; set; }
        /// <summary>
        /// Each ...Visible bool is a column of its own beside the value it pairs with, so saving a
        /// row also stores that visibility state.
        /// </summary>
        public bool ApprovalVisible { get; set; }
        public int TRPSHPickupSq { get; set; }
        public int TRPSHDropSq { get; set; }
        public string AddressLocPopup { get; set; }
        public string FromLCMET { get; set; }
        public string FromLindoLoc { get; set; }
        public string FromLindo { get; set; }
        public string FromLindoRegion { get; set; }
        public string FromLindoCustom { get; set; }
        public string FromSite { get; set; }
        public string FromSiteName { get; set; }
        public string FromAddLoc { get; set; }
        public string FromAddStreet1 { get; set; }
        public string FromAddStreet2 { get; set; }
        public string FromAddStreet3 { get; set; }
        public string FromAddSuburb { get; set; }
        public string FromAddCity { get; set; }
        public string FromAddCode { get; set; }
        public string FromAddProvince { get; set; }
        public string ToLCMET { get; set; }
        public string ToLindoLoc { get; set; }
        public string ToLindo { get; set; }
        public string ToLindoRegion { get; set; }
        public string ToLindoCustom { get; set; }
        public string ToSite { get; set; }
        public string ToSiteName { get; set; }
        public string ToAddLoc { get; set; }
        public string ToAddStreet1 { get; set; }
        public string ToAddStreet2 { get; set; }
        public string ToAddStreet3 { get; set; }
        public string ToAddSuburb { get; set; }
        public string ToAddCity { get; set; }
        public string ToAddCode { get; set; }
        public string ToAddProvince { get; set; }
        /// <summary>
        /// The totals are stored values, not sums over any item rows, so they match the items only
        /// if the writing code updates them.
        /// </summary>
        public decimal TotalKilometers { get; set; }
        public decimal TotalWeight { get; set; }
        public decimal GrossWeight { get; set; }
        public decimal TotalArea { get; set; }
        public string LindoLoadStreet1 { get; set; }
        public string LindoLoadStreet2 { get; set; }
        public string LindoLoadStreet3 { get; set; }
        public string LindoLoadSuburb { get; set; }
        public string LindoLoadCity { get; set; }
        public string LindoLoadCode { get; set; }
        public string LindoLoadProvince { get; set; }
        public string LindoDelvStreet1 { get; set; }
        public string LindoDelvStreet2 { get; set; }
        public string LindoDelvStreet3 { get; set; }
        public string LindoDelvSuburb { get; set; }
        public string LindoDelvCity { get; set; }
        public string LindoDelvCode { get; set; }
        public string LindoDelvProvince { get; set; }
        /// <summary>
        /// DRSInvFlag is a string while DRSInvFlg further down is a bool; they are two different
        /// columns, and setting one leaves the other unchanged.
        /// </summary>
        public string DRSInvFlag { get; set; }
        public string DRSTrnLst { get; set; }
        public decimal TotDRSAmtExcl { get; set; }
        /// <summary>
        /// TRPMSID and VHTRNID carry no foreign-key attribute, so nothing here makes SQLite check
        /// that they match a row elsewhere.
        /// </summary>
        public string TRPMSID { get; set; }
        public string VHTRNID { get; set; }
        public string Notes { get; set; }
        public string AddMessage { get; set; }
        public DateTime EntryDate { get; set; }
        public DateTime TIME { get; set; }
        public string EntryUser { get; set; }
        public DateTime ChangeDate { get; set; }
        public DateTime ChangeTime { get; set; }

        public string ChangeUser { get; set; }
        public string LdStartDatPer { get; set; }
        public string LdEndDatPer { get; set; }
        public string LdPrefDate { get; set; }
        public string LdPrefTime { get; set; }

        public bool SaveVisible { get; set; }
        public bool Verify { get; set; }
        public bool VerifyVisible { get; set; }

        public string Completed { get; set; }
        public bool CompletedVisible { get; set; }
        public string CompletedUser { get; set; }

        public bool DRSInvFlg { get; set; }
        public bool DRSInvVis { get; set; }
        public bool ReOpenShpFlg { get; set; }
        public bool ReOpenShpVis { get; set; }

        public string UploadFileKey { get; set; }
        public string UploadFileRef { get; set; }

        public bool OneStep { get; set; }

        public string AdminAction { get; set; }
        public string ChangeCheck { get; set; }
        public string KEYPOS { get; set; }
    }
}
