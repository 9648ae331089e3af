/*
 * Describes one sqlite-net table row keyed by the PODFile string, so no two rows can share a
 * PODFile value. It holds plain reference strings and an AddTime DateTime, and has no behaviour of
 * its own.
 */
using SQLite;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalveBex.Data.Models.Operaitions.Maintenance
{
    public class OPSTRPOD
    {
        [PrimaryKey]
        public string PODFile { get; set; }
        public string PODRefe { get; set; }

        public string AddUser { get; set; }
        public string AddDate { get; set; }
        public DateTime AddTime { get; set; }

        public string DocBaseString { get; set; }
        public string TRPSHID { get; set; }
        public string TRPMSID { get; set; }

        public string DocCategoryName { get; set; }
        public string RecordID { get; set; }
    }
}
