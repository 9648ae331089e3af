/*
 * Describes one row of a sqlite-net table keyed by the string ID. It carries status and billing
 * codes, audit and authorisation stamps, workflow flags each paired with a visibility flag,
 * odometer and time readings, a horse group, two trailer groups, two driver pay groups, and From
 * and To address groups. No setter validates or derives anything, so odometer differences,
 * kilometre totals and flag pairs hold only as the writing code sets them. Unset bools save as
 * false, numbers as 0, DateTimes as DateTime.MinValue and strings as null.
 */
using SQLite;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalveBex.Data.Models.Operaitions.Maintenance
{
    public class OfflineOPSTRPMS
    {
        /// <summary>
        /// Being the [PrimaryKey], ID must be unique across rows, and a plain insert of a row whose
        /// ID already exists raises a constraint error.
        /// </summary>
        [PrimaryKey]
        public string ID { get; set; }
        public string NextNbr { get; set; }
        public string TRSTA { get; set; }
        public string LTYPE { get; set; }
        public string LCSTMID { get; set; }
        public string LCSTMName { get; set; }
        public string BILTP { get; set; }
        public string PRVBILTP { get; set; }
        public string BILRT { get; set; }
        public string LaneBilling { get; set; }
        /// <summary>
        /// EntryDate and EntryTime, like the Change and Auth pairs, are both full DateTime columns,
        /// so each can hold a date and a time; the type does not keep the date in one and the time
        /// in the other.
        /// </summary>
        public DateTime EntryDate { get; set; }
        public DateTime EntryTime { get; set; }
        public string EntryUser { get; set; }

        public DateTime ChangeDate { get; set; }
        public DateTime ChangeTime { get; set; }
        public string ChangeUser { get; set; }

        public DateTime AuthDate { get; set; }
        public DateTime AuthTime { get; set; }
        public string AuthUser { get; set; }

        public bool Approval { get; set; }
        public bool ApprovalVisible { get; set; }

        /// <summary>
        /// InProgress and Completed are strings while their ...Visible partners are bools. Each is
        /// a separate column, so changing the visibility leaves the value as it is.
        /// </summary>
        public string InProgress { get; set; }
        public bool InProgressVisible { get; set; }  

        public bool Verify { get; set; }
        public bool VerifyVisible { get; set; }

        public string Completed { get; set; }
        public bool CompletedVisible { get; set; }
        public string CompletedUser { get; set; }

        public bool OneStep { get; set; }

        /// <summary>
        /// StartODO, EndODO and ActualKM are independent: with StartODO 12000 and EndODO 12480, the
        /// class leaves ActualKM at its stored value rather than 480.
        /// </summary>
        public decimal StartODO { get; set; }
        public decimal EndODO { get; set; }
        public decimal ActualKM { get; set; }

        /// <summary>
        /// Start and end dates and times are strings, so they compare as text and order by time
        /// only if every value shares one fixed-width, year-first format.
        /// </summary>
        public string StartDate { get; set; }
        public string StartArrTime { get; set; }
        public string StartDepTime { get; set; }
        public string StartDurTime { get; set; }

        public string EndDate { get; set; }
        public string EndArrTime { get; set; }
        public string EndDepTime { get; set; }
        public string EndDurTime { get; set; }
        public string Notes { get; set; }

        public string ReferenceNbr { get; set; }
        public string BulkOrdNbr { get; set; }
        public string OrderNbr { get; set; }
        public string OrderDate { get; set; }
        public string LACHG { get; set; }
        public decimal Kilometers { get; set; }
        public string VENDMID { get; set; }
        public string SupplierName { get; set; }
        public string HorseID { get; set; }
        public string HorseLCSTM { get; set; }
        public decimal HorseFuelConsumption { get; set; }
        public decimal FuelPrice { get; set; }
        public string HorseFleet { get; set; }
        public string HorseFleetNbr { get; set; }
        public string HorseReg { get; set; }
        public string HorseType { get; set; }
        public string HorseVSTYP { get; set; }
        public string HorseVHLCP { get; set; }
        /// <summary>
        /// HorsePrvTrpODO, HorsePrvTrpODOToler and HorseTrpMaxKM are stored figures only; this
        /// class tests no tolerance or maximum against StartODO or Kilometers.
        /// </summary>
        public decimal HorsePrvTrpODO { get; set; }
        public decimal HorsePrvTrpODOToler { get; set; }
        public decimal HorseTrpMaxKM { get; set; }
        public string ValidationCheck { get; set; }
        /// <summary>
        /// OrderDateTolerance is a decimal while OrderDate is a string, so any comparison between
        /// them needs OrderDate parsed first.
        /// </summary>
        public decimal OrderDateTolerance { get; set; }
        public bool HorsePrvTrpODOEdit { get; set; }

        /// <summary>
        /// The four weights are stored separately, and nothing subtracts one from another, so no
        /// net weight is kept here.
        /// </summary>
        public decimal LdFirstWeight { get; set; }
        public decimal LdSecondWeight { get; set; }
        public decimal DelvFirstWeight { get; set; }
        public decimal DelvSecondWeight { get; set; }

        public bool MaintenanceFlag { get; set; }
        public bool IncidentFlag { get; set; }
        public string IncidentNbr { get; set; }

        public bool SafetyIncentive { get; set; }
        public string TRPRQ { get; set; }

        /// <summary>
        /// EMPLMID and LDEMPLMID head two parallel driver groups, one plain and one Ld-prefixed,
        /// each with its own pay counts, odometer readings and notes. Only the plain group has an
        /// hourly rate and commission, and only the Ld group has LdDriverHolKM.
        /// </summary>
        public string EMPLMID { get; set; }
        public string EMPLMLCSTM { get; set; }
        public string DriverName { get; set; }
        public decimal DriverHourlyRate { get; set; }
        public decimal DriverCommision { get; set; }

        /// <summary>
        /// NightsOut, SundayCnt, HolidayCnt and the TimeAnd fields are decimals, so fractional
        /// counts such as 1.5 can be stored.
        /// </summary>
        public decimal NightsOut { get; set; }
        public decimal SundayCnt { get; set; }
        public decimal HolidayCnt { get; set; }
        public decimal TimeAndHalf { get; set; }
        public decimal TimeAndDouble { get; set; }
        public bool PayDriver { get; set; }
        public string NONPR { get; set; }
        public string DriverNotes { get; set; }

        public decimal DriverStartODO { get; set; }
        public decimal DriverEndODO { get; set; }
        public decimal DriverKM { get; set; }
        public decimal DriverSunKM { get; set; }
        public decimal DriverSustenance { get; set; }

        public string LDEMPLMID { get; set; }
        public string LDEMPLMLCSTM { get; set; }
        public string LDDriverName { get; set; }

        public decimal LoadingODO { get; set; }
        public decimal LdEndODO { get; set; }
        public decimal LdActualKM { get; set; }

        public string LdStartTime { get; set; }
        public string LdEndTime { get; set; }
        public string LdDuration { get; set; }
        public string LdBOL { get; set; }
        public bool Preload { get; set; }

        public decimal LdNightsOut { get; set; }
        public decimal LdSundayCnt { get; set; }
        public decimal LdHolidayCnt { get; set; }
        public decimal LdTimeAndHalf { get; set; }
        public decimal LdTimeAndDouble { get; set; }
        public bool LdPayDriver { get; set; }
        public string LdNONPR { get; set; }
        public string LdDriverNotes { get; set; }

        public decimal LdDriverStartODO { get; set; }
        public decimal LdDriverEndODO { get; set; }
        public decimal LdDriverKM { get; set; }
        public decimal LdDriverSunKM { get; set; }
        public decimal LdDriverHolKM { get; set; }
        public decimal LdDriverSustenance { get; set; }

        /// <summary>
        /// The TrailOne and TrailTwo groups share one layout. An unused second trailer shows only
        /// as null strings, since no flag records whether it is present.
        /// </summary>
        public string TrailOneID { get; set; }
        public string TrailOneFleet { get; set; }
        public string TrailOneFleetNbr { get; set; }
        public string TrailOneReg { get; set; }
        public string TrailOneType { get; set; }
        public string TrailOneVSTYP { get; set; }
        public string TrailOneVHLCP { get; set; }

        public string TrailTwoID { get; set; }
        public string TrailTwoFleet { get; set; }
        public string TrailTwoFleetNbr { get; set; }
        public string TrailTwoReg { get; set; }
        public string TrailTwoType { get; set; }
        public string TrailTwoVSTYP { get; set; }
        public string TrailTwoVHLCP { get; set; }

        /// <summary>
        /// CRSInvFlag and CRSInvFlg are both bools but distinct columns, so the two can disagree.
        /// TotCRSAmtExcl and TotDRSAmtExcl are stored totals, not sums over CRSTrnLst.
        /// </summary>
        public string CRSTrnLst { get; set; }
        public bool CRSInvFlag { get; set; }
        public decimal TotCRSAmtExcl { get; set; }
        public decimal TotDRSAmtExcl { get; set; }

        public bool HasSubContractor {  get; set; }
        public string AddMessage { get; set; }

        public bool SaveVisible { get; set; }
        public bool OneStepEnabled { get; set; }
        public bool DeleteVisible { get; set; }

        public bool CRSInvFlg { get; set; }
        public bool CRSInvVis { get; set; }
        public bool ReOpenFlg { get; set; }
        public bool ReOpenVis { get; set; }
        public bool CloseTrip { get; set; }
        public bool CloseShipment { get; set; }

        public string CUSTMID { get; set; }
        public string CustomerName { get; set; }

        public string LdPrefDate { get; set; }
        public string LdPrefTime { get; set; }

        public string AdminAction {  get; set; }
        public bool SubbyDedicatedFleet {  get; set; }
        public int MaxQtyCheck {  get; set; }

        //Addresses
        public string FromLCMET { get; set; }

        public string FromLindo { get; set; }
        public string FromLindoLoc { get; set; }
        public string FromLindoRegion { get; set; }
        public string FromLindoCustom { get; set; }
        public string FromSite { get; set; }
        public string FromSiteName { get; set; }
        public string FromAddStreet1 { get; set; }
        public string FromAddStreet2 { get; set; }
        public string FromAddStreet3 { get; set; }
        public string FromAddSuburb { get; set; }
        public string FromAddCity { get; set; }
        public string FromAddCode { get; set; }
        public string FromAddProvince { get; set; }
        /// <summary>
        /// Unlike OfflineOPSTRPSH, these address groups add XLat and YLong coordinates and have no
        /// FromAddLoc or ToAddLoc column. The coordinates are strings, so they need parsing before
        /// any numeric use.
        /// </summary>
        public string FromAddXLat { get; set; }
        public string FromAddYLong { get; set; }

        public string ToLCMET { get; set; }
        public string ToLindo { get; set; }
        public string ToLindoLoc { get; set; }
        public string ToLindoRegion { get; set; }
        public string ToLindoCustom { get; set; }
        public string ToSite { get; set; }
        public string ToSiteName { get; set; }
        public string ToAddStreet1 { get; set; }
        public string ToAddStreet2 { get; set; }
        public string ToAddStreet3 { get; set; }
        public string ToAddSuburb { get; set; }
        public string ToAddCity { get; set; }
        public string ToAddCode { get; set; }
        public string ToAddProvince { get; set; }
        public string ToAddXLat { get; set; }
        public string ToAddYLong { get; set; }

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

        public string KEYPOS { get; set; }
        public string OutstandingPOD { get; set; }
        public string RateVisibility { get; set; }

        public string ChangeCheck { get; set; }
    }
}
