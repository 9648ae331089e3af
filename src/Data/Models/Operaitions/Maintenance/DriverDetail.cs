/*
 * SQLite row keyed by DeviceID, so the table holds at most one date, start odometer reading and
 * vehicle registration per device.
 */
using System;

namespace GalveBex.Data.Models.Operaitions.Maintenance
{
    public class DriverDetail
    {
        [SQLite.PrimaryKey]
        public string DeviceID { get; set; }
        public DateTime Date { get; set; }  
        public decimal StartODO { get; set; }  
        public string VehicleReg { get; set; }
    }
}
