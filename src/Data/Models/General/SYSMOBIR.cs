/*
 * Its four string properties become the columns of the single-row table that ResetMobiPin builds
 * and sends.
 */
namespace GalveBex.Data.Models.General
{
    public class SYSMOBIR
    {

        public string RegisterID { get; set; }  
        public string DeviceID { get; set; }  
        public string RegisterType { get; set; }
        public string PIN { get; set; }
    }

}
