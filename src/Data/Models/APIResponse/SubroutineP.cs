/*
 * The same envelope shape, used by RegisterDevice and ResetMobiPin; ResetMobiPin also reads
 * APIToken as a replacement token.
 */
namespace GalveBex.Data.Models.APIResponse
{
    public class SubroutineP
    {
        public string[] Arg { get; set; }
        public string[] Userrec { get; set; }
        public string pgmNumber { get; set; }
        public string responseCode { get; set; }
        public string APIToken { get; set; }
        public string responseData { get; set; }
        public string accessType { get; set; }
    }
}
