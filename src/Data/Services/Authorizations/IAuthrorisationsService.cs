/*
 * Calls a remote API to list purchase orders and payment batches awaiting authorisation, and to
 * accept or reject one of them. Each method reads the bearer token and the "Userrec" array from
 * browser local storage, sets the token on the shared HttpClient, and posts a JSON body naming a
 * server procedure. The reply is an envelope whose responseCode must be the string "200". The list
 * calls parse the envelope's responseData as XML into a DataSet, then round-trip one named table
 * through JSON into typed models. Only GetPurchasingAuth stores a refreshed token from the reply.
 */
using GalveBex.Authentication;
using GalveBex.Data.Models;
using GalveBex.Data.Models.APIResponse;
using GalveBex.Data.Models.Authorizations;
using Microsoft.AspNetCore.Components.Authorization;
using Blazored.LocalStorage;
using Newtonsoft.Json;
using System.Data;
using System.Net.Http.Headers;
using System.Xml;
using Microsoft.Extensions.Configuration;

namespace GalveBex.Data.Services.Authorizations
{
    /// <summary>
    /// Authorisation Model
    /// Currently Used
    /// </summary>
    public interface IAuthService
    {

        Task<List<Data.Models.Authorizations.PURPORD>> GetPurchasingAuth();
        Task<List<Data.Models.Authorizations.CRSCRPYH>> GetPaymentBatchAuth();
        /// <summary>
        /// The key, type and time stamp go to the server as procedure parameters after the user's
        /// record field.
        /// </summary>
        Task<string> AcceptRejectAction(string approvalType, string approvalKey, string timeStamp);

    }
    public class AuthService : IAuthService
    {
        /// <summary>
        /// Every call overwrites this client's default Authorization header, which then applies to
        /// any other request sent through the same instance.
        /// </summary>
        private HttpClient _httpClient;
        private readonly AuthenticationStateProvider _authStateProvider;
        private readonly ILocalStorageService _localStorage;
        private readonly IConfiguration _config;

        /// <summary>
        /// The state provider must be an AuthStateProvider, because GetPurchasingAuth casts it when
        /// the server returns a new token.
        /// </summary>
        public AuthService(HttpClient httpClient, AuthenticationStateProvider authStateProvider, ILocalStorageService localStorageService, IConfiguration configuration)
        {
            _httpClient = httpClient;
            _authStateProvider = authStateProvider;
            _localStorage = localStorageService;
            _config = configuration;

        }

        /// <summary>
        /// Get all Purchasing Orders
        /// </summary>
        /// <returns></returns>
        public async Task<List<PURPORD>> GetPurchasingAuth()
        {
            // Any failure inside is rethrown by the catch as a plain Exception with only the
            // original message, so callers lose the exception type and stack trace.
            try
            {
                List<PURPORD> retModels = new List<PURPORD>();

                var token = await _localStorage.GetItemAsync<string>("authToken");
                // "Userrec" must hold at least two entries, since index 1 is sent as the first
                // parameter; a missing entry or array throws, and the catch rewraps it.
                var tmpKey = await _localStorage.GetItemAsync<string[]>("Userrec");


                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                // For a record ["a", "u1"], this gives ["u1", "PUR"]. The only parameter
                // difference from GetPaymentBatchAuth is the "PUR" code.
                string[] parameters = new string[] { tmpKey[1].ToString(), "PUR" };
                // The whole stored record is also sent unchanged as userAuthDetails.
                var userAuthDetails = await _localStorage.GetItemAsync<string[]>("Userrec");

                // Newtonsoft serializes this anonymous object, so these property names become the
                // JSON keys exactly as written.
                var requestDto = new
                {
                    password = "password",
                    parameters = parameters,
                    userAuthDetails = userAuthDetails,
                    procedure = "GET.PROCE",
                    param1 = "",
                    param2 = "",
                    param3 = "",
                    mode = "M"
                };
                StringContent sC = new StringContent(
                       JsonConvert.SerializeObject(requestDto), System.Text.Encoding.UTF8, "application/json");

                // The two settings are joined with no separator, so the base value must end where
                // the sub-endpoint path begins.
                var apiURL = _config["apiLocation"] + _config["getSubEndPoint"];
                var response = await _httpClient.PostAsync(apiURL, sC);
                // A failed HTTP status returns null here, whereas the other two methods throw, so
                // callers must handle a null list.
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }
                var respData = await response.Content.ReadAsStringAsync();

                SubroutineG subR = new SubroutineG();
                subR = JsonConvert.DeserializeObject<SubroutineG>(respData);
                // Any code other than "200" is a failure, and responseData is thrown as the
                // message.
                if (subR.responseCode != "200")
                {
                    throw new Exception(subR.responseData);
                }
                DataSet dataSet = new DataSet();
                XmlDocument xmlDoc = new XmlDocument();
                // responseData must be well-formed XML, or LoadXml throws.
                xmlDoc.LoadXml(subR.responseData);

                var reader = new XmlNodeReader(xmlDoc);
                // ReadXml infers tables from element names.
                dataSet.ReadXml(reader);
                // If no PURPORD table was inferred, null serializes to "null" and the returned
                // list is null rather than empty. Newtonsoft writes each row as an object keyed by
                // column name, so model properties must match those columns.
                respData = JsonConvert.SerializeObject(dataSet.Tables["PURPORD"]);
                retModels = JsonConvert.DeserializeObject<List<Data.Models.Authorizations.PURPORD>>(respData);
                // When the server returns a new token, it is saved, the auth state is told about
                // it, and the header is updated, so later calls use it.
                if (subR.APIToken != null)
                {

                    await _localStorage.SetItemAsync("authToken", subR.APIToken);
                    ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(subR.APIToken);
                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", subR.APIToken);
                }


                return retModels;
            }
            catch (Exception e) { throw new Exception(e.Message.ToString()); }
        }

        /// <summary>
        /// Get all Payment Batches
        /// </summary>
        /// <returns></returns>
        public async Task<List<CRSCRPYH>> GetPaymentBatchAuth()
        {
            // As in GetPurchasingAuth, the catch keeps only the original message.
            try
            {
                List<CRSCRPYH> retModels = new List<CRSCRPYH>();

                var token = await _localStorage.GetItemAsync<string>("authToken");
                var tmpKey = await _localStorage.GetItemAsync<string[]>("Userrec");


                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                // The "PAY" code replaces "PUR". Index 1 of the record must exist here too.
                string[] parameters = new string[] { tmpKey[1], "PAY" };
                var userAuthDetails = await _localStorage.GetItemAsync<string[]>("Userrec");

                // Unlike the other two bodies, this one sends no param3 field.
                var requestDto = new
                {
                    password = "password",
                    parameters = parameters,
                    userAuthDetails = userAuthDetails,
                    procedure = "GET.PROCE",
                    param1 = "",
                    param2 = "",
                    mode = "M"
                };
                StringContent sC = new StringContent(
                       JsonConvert.SerializeObject(requestDto), System.Text.Encoding.UTF8, "application/json");

                var apiURL = _config["apiLocation"] + _config["getSubEndPoint"];
                var response = await _httpClient.PostAsync(apiURL, sC);
                // A failed HTTP status throws here instead of returning null.
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception("API BadRequest");
                }
                var respData = await response.Content.ReadAsStringAsync();

                SubroutineG subR = new SubroutineG();
                subR = JsonConvert.DeserializeObject<SubroutineG>(respData);
                // A non-"200" code is not an error here. The method falls through and returns the
                // empty list created at the start.
                if (subR.responseCode == "200")
                {
                    DataSet dataSet = new DataSet();
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(subR.responseData);

                    var reader = new XmlNodeReader(xmlDoc);
                    dataSet.ReadXml(reader);
                    // A missing CRSCRPYH table yields a null list, as in GetPurchasingAuth. A
                    // refreshed APIToken in the reply is ignored in this method.
                    respData = JsonConvert.SerializeObject(dataSet.Tables["CRSCRPYH"]);
                    retModels = JsonConvert.DeserializeObject<List<Data.Models.Authorizations.CRSCRPYH>>(respData);
                }
                return retModels;
            }
            catch (Exception e) { throw new Exception(e.Message.ToString()); }
        }

        /// <summary>
        /// Accept or reject approval actions of purchase orders and payment batches
        /// via the ApprovalsTab approval screen
        /// </summary>
        /// <param name="approvalType"></param>
        /// <param name="approvalKey"></param>
        /// <param name="timeStamp"></param>
        /// <returns>String</returns>
        /// <exception cref="Exception"></exception>
        public async Task<string> AcceptRejectAction(string approvalType, string approvalKey, string timeStamp)
        {

            // The catch rethrows with e.ToString(), so the new message holds the inner exception's
            // type name, message and stack trace text.
            try
            {
                var token = await _localStorage.GetItemAsync<string>("authToken");
                var tmpKey = await _localStorage.GetItemAsync<string[]>("Userrec");

                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                // Parameter order is user record field, approvalKey, approvalType, timeStamp. For
                // example, ("A", "K1", "T") gives ["u1", "K1", "A", "T"].
                string[] parameters = new string[] { tmpKey[1].ToString(), approvalKey, approvalType, timeStamp };
                var userAuthDetails = await _localStorage.GetItemAsync<string[]>("Userrec");

                // This uses a different procedure name from the list calls and the same fixed mode
                // and password fields.
                var requestDto = new
                {
                    password = "password",
                    parameters = parameters,
                    userAuthDetails = userAuthDetails,
                    procedure = "UPD.PROCE.QUICK",
                    param1 = "",
                    param2 = "",
                    param3 = "",
                    mode = "M"
                };
                StringContent sC = new StringContent(
                       JsonConvert.SerializeObject(requestDto), System.Text.Encoding.UTF8, "application/json");

                // Updates go to a separate configured sub-endpoint, postSubEndPoint, not the one
                // used for reads.
                var apiURL = _config["apiLocation"] + _config["postSubEndPoint"];
                var response = await _httpClient.PostAsync(apiURL, sC);
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception("APIBadRequest");
                }
                var respData = await response.Content.ReadAsStringAsync();

                // This reply is read as SubroutineP rather than SubroutineG. Only responseCode and
                // responseData are used.
                SubroutineP subR = new SubroutineP();
                subR = JsonConvert.DeserializeObject<SubroutineP>(respData);

                // Success returns a fixed confirmation string. Any other code throws responseData,
                // which the catch wraps again with its full text.
                if (subR.responseCode == "200")
                {
                    return "Successfully processed Approval";
                }
                else
                {
                    throw new Exception(subR.responseData);
                }

            }
            catch (Exception e) { throw new Exception(e.ToString()); }
        }
    }
}
