/*
 * Describes one item row of a sqlite-net table keyed by TRPITID, holding ordered and delivered
 * quantities, meter readings, weights, densities, rates with their changed flags, dimensions and
 * link strings. Every figure is stored and none is computed, so any relation between them holds
 * only if the writing code keeps it.
 */
using SQLite;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalveBex.Data.Models.Operaitions.Maintenance
{
    public class OfflineOPSTRPIT
    {
        public string Item { get; set; }
        public string ItemDesc { get; set; }

        public decimal LdOrdQty { get; set; }
        public decimal LdOrdLitre { get; set; }
        public decimal LdOrdKG { get; set; }
        public decimal LdOrdTotWeight { get; set; }
        public decimal LdOrdDensity { get; set; }

        public string DelvLCSTMID { get; set; }
        public string DelvLCSTMIDDesc { get; set; }
        public string DelvWHL { get; set; }

        /// <summary>
        /// OpenMeterRd and CloseMeterRd are stored beside DelvLitre with no link between them: with
        /// readings 500 and 620, the class does not set DelvLitre to 120.
        /// </summary>
        public decimal OpenMeterRd { get; set; }
        public decimal CloseMeterRd { get; set; }
        public decimal DelvLitre { get; set; }
        public decimal DelvKG { get; set; }
        public decimal DelvTotWeight { get; set; }
        public decimal DelvDensity { get; set; }

        public decimal Qty { get; set; }
        public bool QtyChanged { get; set; }

        public string QtyReason { get; set; }
        public decimal Weight { get; set; }
        public decimal TotalWeight { get; set; }
        /// <summary>
        /// Each rate has a suggested value, an actual value and a Changed flag. The flag is its own
        /// column, and it is not set when the rate property changes.
        /// </summary>
        public decimal SugIntRateExcl { get; set; }
        public decimal IntRateExcl { get; set; }
        public bool IntRateExclChanged {  get; set; }
        public decimal SugExtRateExcl { get; set; }
        public decimal ExtRateExcl { get; set; }
        public bool ExtRateExclChanged {  get; set; }
        /// <summary>
        /// TotIntRateExcl and TotExtRateExcl are not derived from Qty and the rates: a Qty of 4 at
        /// an IntRateExcl of 25 leaves TotIntRateExcl at its stored value, 0 by default, not 100.
        /// </summary>
        public decimal TotIntRateExcl { get; set; }
        public decimal TotExtRateExcl { get; set; }
        public bool VATFlg { get; set; }
        public string Notes { get; set; }
        public string DeliverNbr { get; set; }
        public string TRPMSID { get; set; }
        public string IVTRNKey { get; set; }
        public string TRPSHID { get; set; }
        public string WHT { get; set; }
        public string BILTP { get; set; }
        public string PRVBILTP { get; set; }
        public string ITUOM { get; set; }
        public decimal DimenSqrM { get; set; }
        public decimal ItemWidthM { get; set; }
        public decimal ItemHeightM { get; set; }
        public decimal ItemDepthM { get; set; }
        public string SupplierItem { get; set; }
        public string SuppItemDesc { get; set; }

        /// <summary>
        /// TRPITID is the key even though it is declared mid-class, because sqlite-net finds the
        /// key by the attribute and not by position.
        /// </summary>
        [PrimaryKey]
        public string TRPITID { get; set; }
        public bool InvoicedFlg { get; set; }
        public bool DiversionFlg { get; set; }
        public string LOCAMID { get; set; }
        public string KEYPOS { get; set; }
    }
}
