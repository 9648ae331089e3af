/*
 * Carries a program number, user record, fld and def arrays, an access type and a useTransactions
 * flag, plus the response code, data and token members of the other envelopes.
 */
namespace GalveBex.Data.Models.APIResponse
{
    public class UVSubModel
    {
        public string pgmNumber { get; set; }
        public string[] userRec { get; set; }
        public string[] fld { get; set; }
        public string[] def { get; set; }
        public string accessType { get; set; }
        public bool useTransactions { get; set; }
        public string responseCode { get; set; }
        public string responseData { get; set; }
        public string APIToken { get; set; }
    }
}
