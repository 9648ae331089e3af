/*
 * Calls the back-end API for device registration, PIN login, PIN reset and version checks, and
 * keeps the results in local storage under "Registration", "AccessType", "Userrec" and
 * "authToken". RegisterDevice has to succeed first, because Login sends the stored device ID and
 * access type as its username and accessType. After a successful login, or a PIN reset that
 * returns a new token, three things happen: the token is stored, it is pushed to the injected
 * provider, and it is set as the bearer header on the shared HttpClient. The provider is cast to
 * AuthStateProvider, so it must be registered as that type. Every public method except Logout
 * rewraps any exception in a plain Exception that carries only the message.
 */
using Blazored.LocalStorage;
using GalveBex.Data.Models;
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Microsoft.Maui.Networking;
using System.Net.Http.Json;
using Newtonsoft.Json;
using System.Net;
using System.Data;
using System.Reflection;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using GalveBex.Data.Models.APIResponse;
using GalveBex.Data.Models.General;
using GalveBex.Data.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;

namespace GalveBex.Authentication
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly HttpClient _httpClient;

        private readonly AuthenticationStateProvider _authStateProvider;
        private readonly ILocalStorageService _localStorage;
        private readonly IConnectivity _connectivity;
        private readonly IConfiguration _config;
        private readonly NavigationManager _navigationManager;
        public AuthenticationService(HttpClient client, NavigationManager navigationManager, AuthenticationStateProvider authStateProvider, ILocalStorageService localStorage, IConfiguration config, IConnectivity connectivity)
        {
            _httpClient = client;
            _authStateProvider = authStateProvider;
            _localStorage = localStorage;
            _config = config;
            _navigationManager = navigationManager;
            _connectivity = connectivity;       
        }

        //This is login pin validation 
        public async Task<AuthenticatedUserModel> Login(AuthenticationUserModel userForAuthentication)
        {
            try
            {
                SubroutineG subG = new SubroutineG();   
                // The device ID saved by RegisterDevice acts as the login username; when it is
                // missing, login stops before any request is sent.
                string deviceID = await _localStorage.GetItemAsync<string>("Registration");
                string accesstype = await _localStorage.GetItemAsync<string>("AccessType");
                if (string.IsNullOrEmpty(deviceID))
                {
                    throw new Exception("Error Getting the DeviceID");
                }
                // The body is shaped like an OAuth password grant but is sent as JSON, with the
                // user's PIN from the model as the password.
                var authData = new StringContent(JsonConvert.SerializeObject(new
                {
                    grant_type = "password",
                    username = deviceID,
                    password = userForAuthentication.Password,
                    accessType = accesstype
                })
                , Encoding.UTF8, "application/json");
                var apiCommand = _config["apiLocation"] + _config["tokenEndPoint"];
                // The route is joined directly to apiLocation, so that setting must end with a
                // slash for the URL to be well formed.
                apiCommand = _config["apiLocation"] + "api/oauth/loginmobi";
                var authResult = await _httpClient.PostAsync(apiCommand, authData);
                var authContent = await authResult.Content.ReadAsStringAsync();
                // An HTTP failure status returns null rather than throwing; business errors arrive
                // inside a success response and are checked next.
                if (!authResult.IsSuccessStatusCode)
                    return null;
                // The reply is an envelope whose responseData is itself a JSON string. A
                // responseCode of "400" turns responseData into the exception message.
                subG = System.Text.Json.JsonSerializer.Deserialize<SubroutineG>(authContent);
                if (subG.responseCode  == "400")
                { throw new Exception(subG.responseData); }

                // responseData is deserialized a second time, into the user model that carries the
                // API token and the user record.
                var result = System.Text.Json.JsonSerializer.Deserialize<AuthenticatedUserModel>(subG.responseData);

                if (result != null)
                {
                    // Login overwrites the two-element record that RegisterDevice stored with the
                    // record the server returns; GetUserCredentials later reads positions 1 and 9
                    // of it.
                    await _localStorage.SetItemAsync("authToken", result.apiToken);
                    await _localStorage.SetItemAsync("Userrec", result.userrec);

                }
                ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(result.apiToken);
                // From here on, every request through this shared HttpClient carries the token as
                // a bearer header.
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", result.apiToken);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
        }

        public async Task Logout()
        {
            // Only the token is removed. Registration, AccessType and Userrec stay, so the device
            // remains registered and can log in again with its PIN alone.
            await _localStorage.RemoveItemAsync("authToken");
            ((AuthStateProvider)_authStateProvider).NotifyUserLogout();
            _httpClient.DefaultRequestHeaders.Authorization = null;
        }
        /// <summary>
        /// Returns element 1 of the stored user record, or "" when none is stored. Right after
        /// RegisterDevice this is the device ID, because both elements of that record hold it.
        /// </summary>
        public async Task<string> GetUserRec()
        {
            try
            {
                string uname = "";
                var userrec = await _localStorage.GetItemAsync<string[]>("Userrec");
                if (userrec != null)
                {
                    uname = userrec[1];
                }
                return uname;
            }
            
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
        }
        /// <summary>
        /// Joins elements 1 and 9 with an asterisk: a record with "jdoe" at index 1 and "X1" at
        /// index 9 gives "jdoe*X1". The record needs at least ten elements, otherwise the indexing
        /// throws and the error is rewrapped.
        /// </summary>
        public async Task<string> GetUserCredentials()
        {
            try
            {
                string response = "";
                var userrec = await _localStorage.GetItemAsync<string[]>("Userrec");
                if (userrec != null)
                {
                    response = userrec[1];
                    response = response + "*" + userrec[9];
                }
                return response;
            }
            
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
        }

        
        /// <summary>
        /// Returns the stored device ID, or null when this device has never been registered.
        /// </summary>
        public async Task<string> CheckIfRegistered()
        {
            try
            {
                return await _localStorage.GetItemAsync<string>("Registration");
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message.ToString());
            }
        }

        /// <summary>
        /// Checks only the exp claim of the stored token, decoding the payload by hand. It returns
        /// false for a missing token, a payload with no exp, or an expiry at or before now.
        /// </summary>
        public async Task<bool> ValidateToken()
        {
            try
            {
                var saveToken = await _localStorage.GetItemAsync<string>("authToken");

                if (!string.IsNullOrEmpty(saveToken))
                {
                    // read JWT content
                    string jwtPayload = saveToken.Split('.')[1].Replace('-', '+').Replace('_', '/');
                    // Pads to a multiple of four. A 22-character payload gets (4 - 22 % 4) % 4 = 2
                    // '=' signs; a 24-character one gets (4 - 0) % 4 = 0.
                    string paddedPayload = jwtPayload.PadRight(jwtPayload.Length + (4 - jwtPayload.Length % 4) % 4, '=');
                    byte[] data = Convert.FromBase64String(paddedPayload);
                    string json = Encoding.UTF8.GetString(data);
                    string exp = "";
                    JToken expTime;
                    if (JObject.Parse(json).TryGetValue("exp", out expTime))
                    {
                        exp = expTime.ToString();
                    }
                    else
                    {
                        return false;
                    }
                    // exp is whole seconds since the Unix epoch, converted to UTC so it can be
                    // compared with UtcNow. The token counts as expired from that exact second.
                    DateTime validTo = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(exp)).UtcDateTime;
                    if (DateTime.UtcNow >= validTo)
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }

        }

        public async Task<bool> ValidateVersion()
        {
            try
            {
                // With no internet access the check is skipped and reports true, so the app can
                // still be used offline.
                if (_connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    return true;
                }
                // The request carries only an empty Arg, and the whole reply body is treated as
                // the latest version string.
                var validateVersionData = new StringContent(JsonConvert.SerializeObject(new
                {
                    Arg = "",
                })
                , Encoding.UTF8, "application/json");
                var apiCommand = _config["apiLocation"] + _config["tokenEndPoint"];
                apiCommand = _config["apiLocation"] + "api/oauth/getmobiversion";
                var versionResult = await _httpClient.PostAsync(apiCommand, validateVersionData);

                var versionContent = await versionResult.Content.ReadAsStringAsync();

                if (!versionResult.IsSuccessStatusCode)
                    return false;

                var latestVersion = versionContent;
                string currentVersion = AppInfo.Current.Version.ToString();
                // The raw body is compared exactly with AppInfo's version string, so any extra
                // whitespace or quoting in the reply makes the result false.
                if (latestVersion == currentVersion)
                    return true;
                else
                    return false;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
        }
        public async Task<string> RegisterDevice(RegisterUserModel rd)
        {


            SubroutineP subP = new SubroutineP();
            try
            {
                // The registration fields go in a fixed order at positions 0 to 6, and the same
                // array is sent as both Arg and Userrec.
                var Arg = new string[7];
                Arg[0] = rd.UserID;
                Arg[1] = rd.DeviceID;
                Arg[2] = rd.Type;
                Arg[3] = rd.Firstname;
                Arg[4] = rd.Lastname;
                Arg[5] = rd.CompanyName;
                Arg[6] = rd.CellNumber;

                var registerDeviceData = new StringContent(JsonConvert.SerializeObject(new
                {
                    pgmNumber = "SYSV0920T",
                    Arg = Arg,
                    Userrec = Arg,
                    validate = false,
                    RegisterType = rd.Type
                }), Encoding.UTF8, "application/json");

                var apiCommand = _config["apiLocation"] + _config["tokenEndPoint"];
                apiCommand = _config["apiLocation"] + "api/oauth/requestregisterdevice";
                var deviceResult = await _httpClient.PostAsync(apiCommand, registerDeviceData);

                var deviceContent = await deviceResult.Content.ReadAsStringAsync();
                subP = JsonConvert.DeserializeObject<SubroutineP>(deviceContent);

                // A null responseData is reported together with the HTTP response text. Otherwise
                // only code "200" counts as success, and any other code throws responseData as the
                // message.
                if (subP.responseData != null)
                {
                    if (subP.responseCode == "200")
                    {
                        // The device ID becomes the Registration value that Login sends as
                        // username. A two-element user record holding the device ID twice stays in
                        // storage until Login replaces it with the server's record.
                        await _localStorage.SetItemAsync("Registration", rd.DeviceID);
                        var userrec = new string[2];
                        userrec[0] = rd.DeviceID;
                        userrec[1] = rd.DeviceID;
                        await _localStorage.SetItemAsync("Userrec", userrec);
                        await _localStorage.SetItemAsync("AccessType", rd.Type);
                        return subP.responseData;
                    }
                    else
                    {
                        throw new Exception(subP.responseData);
                    }
                }
                else
                {
                    throw new Exception("There was a problem calling the API: " + deviceResult.ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
        }

        public async Task<string> ResetMobiPin(string pin)
        {
            try
            {
                SubroutineP sub = new SubroutineP();
                // Without a valid stored token the user is sent to /EclipseLogin and "" is
                // returned without calling the API.
                if (!await ValidateToken())
                {
                    _navigationManager.NavigateTo("/EclipseLogin");
                    return "";
                }


                var token = await _localStorage.GetItemAsync<string>("authToken");
                var URec = await _localStorage.GetItemAsync<string[]>("Userrec");
                var AccessType = await _localStorage.GetItemAsync<string>("AccessType");
                // The stored token is set again as the bearer header before posting.
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);


                var myDS = new DataSet();




                // RegisterID comes from element 1 of the stored user record. This single row,
                // marked "UPDATE" and carrying the new PIN, becomes a one-table DataSet that is
                // serialized to indented JSON and sent as jsonData.
                var mobi = new SYSMOBIR();
                mobi.RegisterID = URec[1].ToString();
                mobi.DeviceID = await _localStorage.GetItemAsync<string>("Registration");
                mobi.RegisterType = "UPDATE";
                mobi.PIN = pin;

                var olist = new List<SYSMOBIR>();
                olist.Add(mobi);
                var dataTable = ConvertModelListToDataTable(olist);

                myDS.Tables.Add(dataTable);

                //convert dataset to json string 
                string jsonString = JsonConvert.SerializeObject(myDS, Formatting.Indented);
              
                URec = await _localStorage.GetItemAsync<string[]>("Userrec");
                // The whole stored user record is sent as Arg, and the stored access type as
                // RegisterType.
                var data = new StringContent(JsonConvert.SerializeObject(new
                {
                    pgmNumber = "SYSP0920T",
                    Arg = URec,
                    jsonData = jsonString,
                    validate= false,
                    RegisterType = AccessType
                })
                , Encoding.UTF8, "application/json");
                var apiCommand = _config["apiLocation"] + _config["POSTSubEndPoint"];
                apiCommand = _config["apiLocation"] + "api/universe/universalpost";
                var result = await _httpClient.PostAsync(apiCommand, data);
                var apiResponse = await result.Content.ReadAsStringAsync();
                sub = JsonConvert.DeserializeObject<SubroutineP>(apiResponse);

                // On "200" the method returns "200" itself. If the server also sent a new
                // APIToken, it replaces the stored token, the auth state and the bearer header, as
                // in Login. Any other code returns responseData, the server's message, instead of
                // throwing, so callers tell success apart by comparing with "200".
                if (sub.responseCode == "200")
                {

                    if (sub.APIToken != null)
                    {
                        await _localStorage.SetItemAsync("authToken", sub.APIToken);
                        ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(sub.APIToken);
                        _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                                    "bearer", sub.APIToken);
                    }


                    return sub.responseCode;
                }
                else
                {
                    return sub.responseData;
                }
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message.ToString());
            }


        }
        /// <summary>
        /// Builds one column per public property of T, typed as that property, and one row per
        /// item. The table is named after the runtime type of the first item, so an empty list
        /// gives an unnamed table with columns but no rows. DataColumn rejects Nullable&lt;T&gt;
        /// types, so a nullable property makes Columns.Add throw.
        /// </summary>
        public DataTable ConvertModelListToDataTable<T>(List<T> modelList)
        {
            try
            {
                bool first = true;
                DataTable dt = new DataTable();
                //Retrive the properties (column) list from model class
                PropertyInfo[] propertyinfos = typeof(T).GetProperties();
                //Create datatable structure(column name and type) from those properties
                foreach (PropertyInfo pi in propertyinfos)
                {
                    dt.Columns.Add(pi.Name, pi.PropertyType);
                }
                //Add row for each model one by one
                foreach (T model in modelList)
                {
                    if (first)
                    {
                        dt.TableName = model.GetType().Name;
                        first = false;
                    }
                    DataRow dataRow = dt.NewRow();
                    foreach (PropertyInfo pi in propertyinfos)
                    {
                        // Each cell is filled by reading the matching property from the item
                        // through reflection.
                        dataRow[pi.Name] = pi.GetValue(model);
                    }
                    dt.Rows.Add(dataRow);
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }


        }

       

    }
}
