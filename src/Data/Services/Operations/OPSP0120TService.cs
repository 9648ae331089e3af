/*
 * Keeps a local SQLite copy of trip data in step with a remote API. Online reads post a search or
 * trip request carrying the stored bearer token, user record and access type, then upsert each
 * returned table into the matching local table. Offline reads build a DataSet from those local
 * tables instead. Local edits are upserted by key, and PostLocalOPSP0120T later sends each stored
 * trip with its related rows, deletes them locally once the server accepts them, and then reloads.
 * Each method that touches the database awaits InitAsync first, so all of them share one lazily
 * opened connection. When a response carries a refreshed token, it replaces the stored token and
 * the client's Authorization header.
 */
using Blazored.LocalStorage;
using GalveBex.Authentication;
using GalveBex.Data.Models.APIResponse;
using GalveBex.Data.Models.General;
using GalveBex.Data.Models.Operaitions.Maintenance;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Numerics;
using System.Reflection;
using System.Reflection.PortableExecutable;
using System.Text;
using System.Threading.Tasks;

namespace GalveBex.Data.Services.Operations;

/// <summary>
/// One instance holds the HTTP client and the SQLite connection, so all methods share the same
/// database handle and the same Authorization header. Every catch block rethrows a new plain
/// Exception that keeps only the inner message, so callers cannot tell failures apart by exception
/// type.
/// </summary>
public class OPSP0120TService : IOPSP0120TService
{
    /// <summary>
    /// The online methods overwrite DefaultRequestHeaders.Authorization before each call and again
    /// when a response returns a new token. The header therefore applies to every later request
    /// sent through this client.
    /// </summary>
    private HttpClient _httpClient;
    private readonly AuthenticationStateProvider _authStateProvider;
    private readonly ILocalStorageService _localStorage;
    private readonly IConfiguration _config;
    private readonly IAuthenticationService _authService;
    private readonly IConnectivity _connectivity;
    private readonly NavigationManager _navigationManager;
    /// <summary>
    /// Stays null until InitAsync opens it. InitAsync treats null as the "not opened yet" marker,
    /// so this field must not be reset to null while other methods are running.
    /// </summary>
    public SQLiteAsyncConnection _database;
    /// <summary>
    /// Only stores the injected services. No network or database work happens here, which is why
    /// every data method calls InitAsync on its own.
    /// </summary>
    public OPSP0120TService( HttpClient httpClient, NavigationManager navigationManager, AuthenticationStateProvider authStateProvider, ILocalStorageService localStorageService, IConfiguration configuration, IAuthenticationService authService, IConnectivity connectivity )
    {
        try
        {
            _httpClient = httpClient;
            _authStateProvider = authStateProvider;
            _localStorage = localStorageService;
            _config = configuration;
            _authService = authService;
            _navigationManager = navigationManager;
            _connectivity = connectivity;
        }
        catch(Exception ex)
        {
            // Rewraps the failure as a plain Exception with the same message, matching the pattern
            // used in every method below.
            throw new Exception(ex.Message.ToString());
        }
        
    }
    /// <summary>
    /// Opens the database file once and makes sure every table used by this class exists. Callers
    /// may await it as often as they like, because every call after the first returns at once.
    /// </summary>
    public async Task InitAsync()
    {
        try
        {
            // Without this early return, each call would open a second connection to the same file
            // and replace the shared one.
            if (_database != null)
                return;

            // The file lives in the local application data folder under a fixed name. Every method
            // therefore works on the same file across app restarts.
            var databasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "App_DataMobileOffline.db");
            // The second argument is sqlite-net's storeDateTimeAsTicks flag. DateTime properties
            // such as ChangeDate and Date are stored as ticks, which keeps comparisons like the
            // one in ValidateDriverDetail numeric.
            _database = new SQLiteAsyncConnection(databasePath, true);
            // CreateTableAsync creates a missing table and adds new columns to an existing one, so
            // rows already stored survive each start-up.
            await _database.CreateTableAsync<OPSTRPMS>();
            await _database.CreateTableAsync<OPSTRPSH>();
            await _database.CreateTableAsync<OPSTRPIC>();
            await _database.CreateTableAsync<OPSTRPIT>();
            await _database.CreateTableAsync<OPSTRPOD>();
            await _database.CreateTableAsync<DriverDetail>();
            await _database.CreateTableAsync<OPSTRPPR>();
            await _database.CreateTableAsync<OPSSHPPR>();
            await _database.CreateTableAsync<GENSRCH>();
            await _database.CreateTableAsync<GRDDEF>();
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*Used For Pulling Data From Online Only*/
    public async Task<DataSet> LoadAllActiveTrips()
    {
        // Without internet, this returns the local snapshot from GetAllOfflineTrips. Online, it
        // posts a SEARCH.TRPMS search and rebuilds the local GENSRCH table from the results. For
        // each hit it fetches the full trip through GetTrip and upserts its OPSTRPMS, OPSTRPSH,
        // OPSTRPIT and OPSTRPIC rows, reformatting the OPSTRPMS and OPSTRPSH dates first. The
        // value returned is the search DataSet; the trip details end up only in the local tables.
        // If the token check fails, it navigates to /EclipseLogin and returns an empty DataSet
        // instead of throwing.
        try
        {
            DataSet retDS = new DataSet();
            // Any state other than full internet access, including limited or local-only access,
            // counts as offline here.
            if (_connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                retDS = await GetAllOfflineTrips();
                return retDS;
            }
            UVSubModel sub = new UVSubModel();
            // On a failed check the caller receives an empty DataSet with no tables. Code reading
            // the result must expect that case as well as the offline snapshot.
            if (!await _authService.ValidateToken())//confirm token is valid
            {
                _navigationManager.NavigateTo("/EclipseLogin");
                return retDS;
            }
            // The token, the user record and the access type all come from browser-style local
            // storage. They are read on every call, so a token stored by a previous response is
            // picked up here.
            string token = await _localStorage.GetItemAsync<string>("authToken");
            string[] UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            string AccessType = await _localStorage.GetItemAsync<string>("AccessType");
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // Which value goes into Arguments[3] depends on AccessType. If the stored access type
            // is none of MV, MD or MU, all four entries stay null and are sent as nulls.
            string[] Arguments = new string[4];
            // The MV, MD and MU branches send the same first three arguments; only Arguments[3]
            // differs between them.
            if (AccessType == "MV")
            {
                // Strips the first three characters of the user record's second entry; for example
                // "ABC1234" becomes "1234". This needs a user record with at least two entries,
                // and a second entry of at least three characters, or Substring throws.
                string _sid = UserRec[1].Substring(3, UserRec[1].Length - 3);
                Arguments[0] = "";//Recordtype filter
                Arguments[1] = "006\"\"011";// Search Trips
                Arguments[2] = "";//additional Argument for view search
                Arguments[3] = _sid;//Additional argument for search +
            }
            if (AccessType == "MD")
            {
                // MD sessions filter the search by the VehicleID held in local storage rather than
                // by the user record.
                string vid = await _localStorage.GetItemAsync<string>("VehicleID");
                Arguments[0] = "";//Recordtype filter
                Arguments[1] = "006\"\"011";// Search Trips
                Arguments[2] = "";//additional Argument for view search
                Arguments[3] = vid;//Additional argument for search +
            }
            if (AccessType == "MU")
            {
                Arguments[0] = "";//Recordtype filter
                Arguments[1] = "006\"\"011";// Search Trips
                Arguments[2] = "";//additional Argument for view search
                Arguments[3] = "";//Additional argument for search +
            }
            // Reads the same storage key as earlier, so the body carries the user record as it is
            // stored now.
            UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            // The anonymous object is serialized with property names exactly as written, so the
            // server receives Arguments, UserRec, Access, Trans and AccessType as JSON fields.
            StringContent content = new StringContent(JsonConvert.SerializeObject(new
            {
                Arguments = Arguments,
                UserRec = UserRec,
                Access = "SEARCH.TRPMS",
                Trans = false,
                AccessType = AccessType
            }), Encoding.UTF8, "application/json");
            //check connection if connected make api call to post
            string apiurl = _config["apiLocation"] + _config["getSubEndPoint"];
            // Only this second assignment takes effect, so the request goes to apiLocation
            // followed by api/universe/universalget.
            apiurl = _config["apiLocation"] + @"api/universe/universalget";
            // The body is read whatever the HTTP status is. Success is decided by the responseCode
            // field inside it, not by the status code.
            HttpResponseMessage response = await _httpClient.PostAsync(apiurl, content);
            string result = await response.Content.ReadAsStringAsync();
            sub = JsonConvert.DeserializeObject<UVSubModel>(result);
            if (sub.responseCode == "200")
            {
                // When the server sends a fresh token, three things happen in order: it is stored,
                // the authentication state provider is told about it, and the client header is
                // switched. This keeps the next request and the UI's auth state in agreement.
                if (sub.APIToken != null)
                {
                    await _localStorage.SetItemAsync<string>("authToken", sub.APIToken);
                    ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(sub.APIToken);
                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", sub.APIToken);//updted authorisation token on the httpclient
                }
                DataSet searchDS = new DataSet();
                // responseData is itself a JSON string holding a serialized DataSet, so it needs a
                // second deserialization before its tables can be read by name.
                searchDS = JsonConvert.DeserializeObject<DataSet>(sub.responseData);
                // The table is serialized back to JSON, an array of row objects, and then read
                // into GENSRCH models. Columns map onto properties by name.
                result = JsonConvert.SerializeObject(searchDS.Tables["GENSRCH"]);
                List<GENSRCH> trips = new List<GENSRCH>();
                trips = JsonConvert.DeserializeObject<List<GENSRCH>>(result);
                await InitAsync();
                // Dropping and recreating GENSRCH before the upsert removes search rows the server
                // no longer returns. After this step, UpdateOfflineGENSRCH only inserts.
                await _database.DropTableAsync<GENSRCH>();
                await _database.CreateTableAsync<GENSRCH>();
                await UpdateOfflineGENSRCH(trips);
                foreach (GENSRCH trip in trips)
                {
                    retDS = new DataSet();
                    // GetTrip checks connectivity and the token again for each trip. If the
                    // connection drops partway through, later trips are read from the local tables
                    // instead, and GetOfflineTrip throws for any trip not yet stored.
                    retDS = await GetTrip(trip.ID);//No Longer need to call gentrip since there is no need for gensrch
                    // Does nothing after the first open; it only guarantees _database is set
                    // before the upserts below.
                    await InitAsync();
                    string result2 = "";
                    //OPSTRPMS
                    List<OPSTRPMS> offlineOPSTRPMS = new List<OPSTRPMS>();
                    // Converts the server's OPSTRPMS table into models through the same JSON round
                    // trip used for GENSRCH.
                    result2 = JsonConvert.SerializeObject(retDS.Tables["OPSTRPMS"]);
                    offlineOPSTRPMS = JsonConvert.DeserializeObject<List<OPSTRPMS>>(result2);
                    // The upsert is called inside this loop, so the whole list is written once per
                    // row and restamped each time. The last pass writes every row with all of its
                    // dates reformatted.
                    foreach (OPSTRPMS tModel in offlineOPSTRPMS)
                    {
                        // DateTime.Parse reads the server value using the current culture. The
                        // result is rewritten as day, month and four-digit year with leading
                        // zeros, and the slash is the current culture's date separator. A null or
                        // unparsable value throws and aborts the whole load.
                        tModel.OrderDate =DateTime.Parse(tModel.OrderDate).ToString("dd/MM/yyyy");
                        tModel.StartDate =DateTime.Parse(tModel.StartDate).ToString("dd/MM/yyyy");
                        tModel.EndDate = DateTime.Parse(tModel.EndDate).ToString("dd/MM/yyyy");
                        await UpdateOfflineOPSTRPMS(offlineOPSTRPMS);
                    }
                    //OPSTRPSH
                    List<OPSTRPSH> offlineOPSTRPSH = new List<OPSTRPSH>();
                    result2 = JsonConvert.SerializeObject(retDS.Tables["OPSTRPSH"]);
                    offlineOPSTRPSH = JsonConvert.DeserializeObject<List<OPSTRPSH>>(result2);
                    foreach (OPSTRPSH tModel in offlineOPSTRPSH)
                    {
                        // The same reformatting as for OPSTRPMS, applied to six shipment date
                        // fields. Here the upsert runs once, after the loop.
                        tModel.OrderDate = DateTime.Parse(tModel.OrderDate).ToString("dd/MM/yyyy");
                        tModel.LdStartDate = DateTime.Parse(tModel.LdStartDate).ToString("dd/MM/yyyy");
                        tModel.LdEndDate = DateTime.Parse(tModel.LdEndDate).ToString("dd/MM/yyyy");
                        tModel.LdPrefDate = DateTime.Parse(tModel.LdPrefDate).ToString("dd/MM/yyyy");
                        tModel.LdStartDatPer = DateTime.Parse(tModel.LdStartDatPer).ToString("dd/MM/yyyy");
                        tModel.LdEndDatPer = DateTime.Parse(tModel.LdEndDatPer).ToString("dd/MM/yyyy");
                    }
                    await UpdateOfflineOPSTRPSH(offlineOPSTRPSH);
                    //OPSTRPIT
                    List<OPSTRPIT> offlineOPSTRPIT = new List<OPSTRPIT>();
                    // Item rows are stored as received, with no date reformatting and no user
                    // stamp.
                    result2 = JsonConvert.SerializeObject(retDS.Tables["OPSTRPIT"]);
                    offlineOPSTRPIT = JsonConvert.DeserializeObject<List<OPSTRPIT>>(result2);
                    await UpdateOfflineOPSTRPIT(offlineOPSTRPIT);
                    //OPSTRPIC
                    List<OPSTRPIC> offlineOPSTRPIC = new List<OPSTRPIC>();
                    result2 = JsonConvert.SerializeObject(retDS.Tables["OPSTRPIC"]);
                    offlineOPSTRPIC = JsonConvert.DeserializeObject<List<OPSTRPIC>>(result2);
                    await UpdateOfflineOPSTRPIC(offlineOPSTRPIC);
                }
                // Returns the search results. Callers wanting trip detail read it from the local
                // tables that this loop filled.
                return searchDS;
            }
            else
            {
                // A non-200 responseCode surfaces the server's responseData as the exception
                // message.
                throw new Exception(sub.responseData);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*Used for clearing local database on login*/
    public async Task<bool> ClearDataBase()
    {
        // Empties the OPSTRPMS, OPSTRPSH, OPSTRPIC, OPSTRPIT, OPSTRPOD, OPSTRPPR, OPSSHPPR and
        // GENSRCH tables by dropping and recreating each one. DriverDetail and GRDDEF are not
        // touched, so their rows survive this call. Each drop is followed at once by its create,
        // so the other methods always find every table present afterwards.
        try
        {
            await InitAsync();
            await _database.DropTableAsync<OPSTRPMS>();
            await _database.CreateTableAsync<OPSTRPMS>();
            await _database.DropTableAsync<OPSTRPSH>();
            await _database.CreateTableAsync<OPSTRPSH>();
            await _database.DropTableAsync<OPSTRPIC>();
            await _database.CreateTableAsync<OPSTRPIC>();
            await _database.DropTableAsync<OPSTRPIT>();
            await _database.CreateTableAsync<OPSTRPIT>();
            await _database.DropTableAsync<OPSTRPOD>();
            await _database.CreateTableAsync<OPSTRPOD>();
            await _database.DropTableAsync<OPSTRPPR>();
            await _database.CreateTableAsync<OPSTRPPR>();
            await _database.DropTableAsync<OPSSHPPR>();
            await _database.CreateTableAsync<OPSSHPPR>();
            await _database.DropTableAsync<GENSRCH>();
            await _database.CreateTableAsync<GENSRCH>();
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*Used For pulling all data from online and updating the local*/
    public async Task<string> LoadAllOfflineTrips()
    {
       // Follows the same search-then-fetch flow as LoadAllActiveTrips, with three differences. It
       // throws when offline instead of falling back to local data, it stores the rows without
       // reformatting their dates, and it also stores GRDDEF rows taken from the first trip's
       // response. It returns a status string rather than data.
       try
        {
            if (_connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                // The message is meant for the user: without internet, only what is already in the
                // local tables is available.
                throw new Exception("Unable to load Trip data, You will only be able to work with existing offline data");
            }
            DataSet retDS = new DataSet();
            UVSubModel sub = new UVSubModel();
            if (!await _authService.ValidateToken())//confirm token is valid
            {
                _navigationManager.NavigateTo("/EclipseLogin");
                // An empty string signals the failed token check and navigation to /EclipseLogin,
                // as distinct from the success message.
                return "";
            }
            string token = await _localStorage.GetItemAsync<string>("authToken");
            string[] UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            string AccessType = await _localStorage.GetItemAsync<string>("AccessType");
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            string[] Arguments = new string[4];
            if (AccessType == "MV")
            {
                string _sid = UserRec[1].Substring(3, UserRec[1].Length - 3);
                Arguments[0] = "";//Recordtype filter
                Arguments[1] = "006\"\"011";// Search Trips
                Arguments[2] = "";//additional Argument for view search
                Arguments[3] = _sid;//Additional argument for search +
            }
            if (AccessType == "MD")
            {
                string vid = await _localStorage.GetItemAsync<string>("VehicleID");
                Arguments[0] = "";//Recordtype filter
                Arguments[1] = "006\"\"011";// Search Trips
                Arguments[2] = "";//additional Argument for view search
                Arguments[3] = vid;//Additional argument for search +
            }
            if(AccessType == "MU")
            {
                Arguments[0] = "";//Recordtype filter
                Arguments[1] = "006\"\"011";// Search Trips
                Arguments[2] = "";//additional Argument for view search
                Arguments[3] = "";//Additional argument for search +
            }
            UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            StringContent content = new StringContent(JsonConvert.SerializeObject(new
            {
                Arguments = Arguments,
                UserRec = UserRec,
                Access = "SEARCH.TRPMS",
                Trans = false,
                AccessType = AccessType
            }), Encoding.UTF8, "application/json");
            //check connection if connected make api call to post
            string apiurl = _config["apiLocation"] + _config["getSubEndPoint"];
            apiurl = _config["apiLocation"] + @"api/universe/universalget";
            HttpResponseMessage response = await _httpClient.PostAsync(apiurl, content);
            string result = await response.Content.ReadAsStringAsync();
            sub = JsonConvert.DeserializeObject<UVSubModel>(result);
            if (sub.responseCode == "200")
            {
                if (sub.APIToken != null)
                {
                    await _localStorage.SetItemAsync<string>("authToken", sub.APIToken);
                    ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(sub.APIToken);
                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", sub.APIToken);//updted authorisation token on the httpclient
                }
                // retDS first holds the search result; inside the loop it is replaced by each
                // trip's DataSet.
                retDS = JsonConvert.DeserializeObject<DataSet>(sub.responseData);
                result = JsonConvert.SerializeObject(retDS.Tables["GENSRCH"]);
                List<GENSRCH> trips = new List<GENSRCH>();
                trips = JsonConvert.DeserializeObject<List<GENSRCH>>(result);//shipments
                await InitAsync();
                await _database.DropTableAsync<GENSRCH>();
                await _database.CreateTableAsync<GENSRCH>();
                await UpdateOfflineGENSRCH(trips);
                // This counter makes GRDDEF be written only once per load, from the first trip's
                // response; the GRDDEF tables of later trips are ignored. When the search returns
                // no trips, the stored GRDDEF rows stay as they were.
                int defCounter = 0;
                foreach (GENSRCH trip in trips)
                {
                    retDS = new DataSet();
                    retDS = await GetTrip(trip.ID);//No Longer need to call gentrip since there is no need for gensrch
                    await InitAsync();
                    List<OPSTRPMS> offlineOPSTRPMS = new List<OPSTRPMS>();
                    // The same DataTable-to-model JSON round trip as above, written as a single
                    // expression.
                    offlineOPSTRPMS = JsonConvert.DeserializeObject<List<OPSTRPMS>>(JsonConvert.SerializeObject(retDS.Tables["OPSTRPMS"]));
                    await UpdateOfflineOPSTRPMS(offlineOPSTRPMS);
                    //OPSTRPSH
                    List<OPSTRPSH> offlineOPSTRPSH = new List<OPSTRPSH>();
                    offlineOPSTRPSH = JsonConvert.DeserializeObject<List<OPSTRPSH>>(JsonConvert.SerializeObject(retDS.Tables["OPSTRPSH"]));
                    await UpdateOfflineOPSTRPSH(offlineOPSTRPSH);
                    //OPSTRPIT
                    List<OPSTRPIT> offlineOPSTRPIT = new List<OPSTRPIT>();
                    offlineOPSTRPIT = JsonConvert.DeserializeObject<List<OPSTRPIT>>(JsonConvert.SerializeObject(retDS.Tables["OPSTRPIT"]));
                    await UpdateOfflineOPSTRPIT(offlineOPSTRPIT);
                    //OPSTRPIC
                    List<OPSTRPIC> offlineOPSTRPIC = new List<OPSTRPIC>();
                    offlineOPSTRPIC = JsonConvert.DeserializeObject<List<OPSTRPIC>>(JsonConvert.SerializeObject(retDS.Tables["OPSTRPIC"]));
                    await UpdateOfflineOPSTRPIC(offlineOPSTRPIC);
                    if (defCounter == 0)
                    {
                        List<GRDDEF> offlineGRDDEF = new List<GRDDEF>();
                        result = JsonConvert.SerializeObject(retDS.Tables["GRDDEF"]);
                        offlineGRDDEF = JsonConvert.DeserializeObject<List<GRDDEF>>(result);
                        int i = 0;
                        foreach (GRDDEF tModel in offlineGRDDEF)
                        {
                            // Overwrites each ID with its position in the list, so three rows
                            // receive "0", "1" and "2". This gives unique IDs within the set
                            // whatever the server sent.
                            tModel.ID = i.ToString();
                            ++i;
                        }
                        // SetGRDDEF recreates the table first, so after this only the renumbered
                        // rows from this response remain.
                        await SetGRDDEF(offlineGRDDEF);
                        defCounter++;
                    }
                }
                return "Successfully Loaded Offline";
            }
            else
            {
                throw new Exception(sub.responseData);
            }
        }
        catch(Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*Used For Pulling Data From Local Only*/
    public async Task<DataSet> GetAllOfflineTrips() //Getall from the offline database GETTRIP
    {
        // Builds a DataSet purely from the local tables, with no network access. When OPSTRPMS has
        // no rows, the result is an empty DataSet and nothing else is read. Each other table is
        // added only when it has rows. Table names come from ConvertModelListToDataTable, so
        // callers look them up by model type name, for example "OPSTRPMS".
        try
        {
            DataSet retDS = new DataSet();
            List<OPSTRPMS> localTrips = new List<OPSTRPMS>();
            List<OPSTRPSH> localShipments = new List<OPSTRPSH>();
            List<OPSTRPIC> localItemsC = new List<OPSTRPIC>();
            List<OPSTRPIT> localItemsT = new List<OPSTRPIT>();
            List<GENSRCH > retGensrch = new List<GENSRCH>();
            await InitAsync();
            localTrips = await _database.Table<OPSTRPMS>().ToListAsync();
            // Shipments, items and GENSRCH rows are ignored when no trip rows exist, even if those
            // tables hold data.
            if (localTrips.Count > 0)
            {
                DataTable trpms = ConvertModelListToDataTable(localTrips);
                retDS.Tables.Add(trpms);
                localShipments = await _database.Table<OPSTRPSH>().ToListAsync();
                 if (localShipments.Count > 0)
                {
                    DataTable opstrpsh = ConvertModelListToDataTable(localShipments);
                    retDS.Tables.Add(opstrpsh);
                }
                localItemsC = await _database.Table<OPSTRPIC>().ToListAsync();
                if (localItemsC.Count > 0)
                {
                    DataTable opstrpic = ConvertModelListToDataTable(localItemsC);
                    retDS.Tables.Add(opstrpic);
                }
                localItemsT = await _database.Table<OPSTRPIT>().ToListAsync();
                if (localItemsT.Count > 0)
                {
                    DataTable opstrpit = ConvertModelListToDataTable(localItemsT);
                    retDS.Tables.Add(opstrpit);
                }
                retGensrch = await _database.Table<GENSRCH>().ToListAsync();
                // For each local trip whose TRSTA contains "016", this removes the first GENSRCH
                // entry with the same ID. With trips A (status containing 016) and B, and GENSRCH
                // holding A and B, only B is returned.
                for (int o = 0; o < localTrips.Count; o++)
                {
                    for (int oo = 0; oo < retGensrch.Count; oo++)
                    {
                        if (localTrips[o].ID == retGensrch[oo].ID && localTrips[o].TRSTA.Contains("016"))//remove those that are completed from the GenSrch table
                        {
                            // The break right after RemoveAt ends the inner scan, so the shifted
                            // indexes are never stepped over and at most one entry is removed per
                            // trip.
                            retGensrch.RemoveAt(oo);
                            break;
                        }
                    }
                }
                // GENSRCH is added only when entries remain after filtering, so a DataSet with
                // trips but no GENSRCH table is possible.
                if(retGensrch.Count > 0)
                {
                    DataTable gensrch = ConvertModelListToDataTable(retGensrch);
                    retDS.Tables.Add(gensrch);
                }
            }
            return retDS;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /// <summary>
    /// Loads one trip by ID together with its child rows matched on TRPMSID. It throws when no
    /// OPSTRPMS row has that ID. Each child table is added only when it has rows, so callers must
    /// check that a table exists before reading it.
    /// </summary>
    public async Task<DataSet> GetOfflineTrip(string tripID)
    {
        try
        {
            DataSet tripDataSet = new DataSet();
            List<OPSTRPMS> newTrip = new List<OPSTRPMS>();
            await InitAsync();
            // sqlite-net turns this lambda into a SQL WHERE clause, so the filtering runs in the
            // database rather than in memory.
            newTrip = await _database.Table<OPSTRPMS>().Where(tid => tid.ID == tripID).ToListAsync();
            if (newTrip.Count > 0)
            {
                DataTable trpms = ConvertModelListToDataTable(newTrip);
                tripDataSet.Tables.Add(trpms);
                List<OPSTRPSH> opstrpsh = new List<OPSTRPSH>();
                opstrpsh = await _database.Table<OPSTRPSH>().Where(tid => tid.TRPMSID == tripID).ToListAsync();
                if (opstrpsh.Count > 0)
                {
                    DataTable trpshts = ConvertModelListToDataTable(opstrpsh);
                    tripDataSet.Tables.Add(trpshts);
                }
                List<OPSTRPIT> opstrpit = new List<OPSTRPIT>();
                opstrpit = await _database.Table<OPSTRPIT>().Where(tid => tid.TRPMSID == tripID).ToListAsync();
                if (opstrpit.Count > 0)
                {
                    DataTable trpit = ConvertModelListToDataTable(opstrpit);
                    tripDataSet.Tables.Add(trpit);
                }
                List<OPSTRPIC> opstrpic = new List<OPSTRPIC>();
                opstrpic = await _database.Table<OPSTRPIC>().Where(tid => tid.TRPMSID == tripID).ToListAsync();
                if (opstrpic.Count > 0)
                {
                    DataTable trpic = ConvertModelListToDataTable(opstrpic);
                    tripDataSet.Tables.Add(trpic);
                }
                return tripDataSet;
            }
            else
            {
                // The catch below rewraps this exception with the same text, so callers see
                // exactly this message.
                throw new Exception("Trip doesn't exist in offline data");
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*Used For Pulling Data from both online and offline depending onConenction*/
    public async Task<DataSet> GetTrip(string tripID) //Get Trip from db TripID should be Tripid\TripFrom\TripTo
    {
        // Offline, this delegates to GetOfflineTrip. Online, it posts an OPSG0120T request with
        // the trip ID as the only argument and returns the server's DataSet unchanged, without
        // writing anything to the local tables. If the token check fails, it navigates to
        // /EclipseLogin and returns an empty DataSet.
        try
        {
            DataSet retDS = new DataSet();
            UVSubModel sub = new UVSubModel();
            // The offline branch returns before the token check, so offline reads still work after
            // the stored token has expired.
            if (_connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return await GetOfflineTrip(tripID);
            }
            if (!await _authService.ValidateToken())//confirm token is valid
            {
                _navigationManager.NavigateTo("/EclipseLogin");
                return retDS;
            }
            string token = await _localStorage.GetItemAsync<string>("authToken");
            string[] UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            string AccessType = await _localStorage.GetItemAsync<string>("AccessType");
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            string[] Arguments = new string[1];
            // The trip ID is sent unchanged, with no trimming or case change.
            Arguments[0] =  tripID;
            UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            StringContent content = new StringContent(JsonConvert.SerializeObject(new
            {
                Arguments = Arguments,
                UserRec = UserRec,
                Access = "OPSG0120T",
                Trans = false,
                AccessType = AccessType
            }), Encoding.UTF8, "application/json");
            //check connection if connected make api call to post
            string apiurl = _config["apiLocation"] + _config["getSubEndPoint"];
            apiurl = _config["apiLocation"] + @"api/universe/universalget";
            HttpResponseMessage response = await _httpClient.PostAsync(apiurl, content);
            string result = await response.Content.ReadAsStringAsync();
            sub = JsonConvert.DeserializeObject<UVSubModel>(result);
            if (sub.responseCode == "200")
            {
                if (sub.APIToken != null)
                {
                    await _localStorage.SetItemAsync<string>("authToken", sub.APIToken);
                    ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(sub.APIToken);
                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", sub.APIToken);//updted authorisation token on the httpclient
                }
                // Table names in this DataSet come from the server. The load methods rely on them
                // being OPSTRPMS, OPSTRPSH, OPSTRPIT, OPSTRPIC and GRDDEF.
                retDS = JsonConvert.DeserializeObject<DataSet>(sub.responseData);
                return retDS;
            }
            else
            {
                throw new Exception(sub.responseData);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*Used For Updating the GenSrch Table Local*/
    public async Task<bool> UpdateOfflineGENSRCH(List<GENSRCH> tModels)
    {
        // Upserts each row: it looks for an existing GENSRCH row with the same ID, calls
        // UpdateAsync if one is found and InsertAsync otherwise. An empty list returns true
        // without opening the database. If the list holds two rows with the same ID, the second
        // updates the first.
        try
        {
            foreach (var tModel in tModels)
            {
                await InitAsync();
                List<GENSRCH> offlineM = new List<GENSRCH>();
                offlineM = await _database.Table<GENSRCH>().Where(tid => tid.ID == tModel.ID).ToListAsync();
                if (offlineM.Count > 0)
                {
                    await _database.UpdateAsync(tModel);
                }
                else
                {
                    await _database.InsertAsync(tModel);
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*Used For Updating the OPSTRPMS Local*/
    public async Task<bool> UpdateOfflineOPSTRPMS(List<OPSTRPMS> tModels)
    {
        try
        {
            // Reads the user record once, then stamps each row with its second entry as ChangeUser
            // and with the local time as ChangeDate before upserting by ID. These stamps replace
            // whatever values came from the server.
            string[] UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            foreach (var tModel in tModels)
            {
                tModel.ChangeUser = UserRec[1];
                tModel.ChangeDate = DateTime.Now; 
                await InitAsync();
                List<OPSTRPMS> offlineM = new List<OPSTRPMS>();
                offlineM = await _database.Table<OPSTRPMS>().Where(tid => tid.ID == tModel.ID).ToListAsync();
                if (offlineM.Count > 0)
                {
                    await _database.UpdateAsync(tModel);
                }
                else
                {
                    await _database.InsertAsync(tModel);
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /// <summary>
    /// Single-row form of UpdateOfflineOPSTRPMS: same user and time stamp, same lookup by ID
    /// deciding between update and insert.
    /// </summary>
    public async Task<bool> UpdateLocalOPSTRPMS(OPSTRPMS tModel)
    {
        try
        {
            string[] UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
                tModel.ChangeUser = UserRec[1];
                tModel.ChangeDate = DateTime.Now;
                await InitAsync();
                List<OPSTRPMS> offlineM = new List<OPSTRPMS>();
                offlineM = await _database.Table<OPSTRPMS>().Where(tid => tid.ID == tModel.ID).ToListAsync();
                if (offlineM.Count > 0)
                {
                    await _database.UpdateAsync(tModel);
                }
                else
                {
                    await _database.InsertAsync(tModel);
                }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }

    /*Used For Updating the OPSTRPSH Local*/
    public async Task<bool> UpdateOfflineOPSTRPSH(List<OPSTRPSH> ships)
    {
        // Opens the database once before the loop, then stamps each shipment with the user and the
        // current time and upserts it by ID. An empty list returns true without writing.
        try
        {
            await InitAsync();
            string[] UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            foreach (var ship in ships)
            {
                ship.ChangeUser = UserRec[1];
                ship.ChangeDate = DateTime.Now;
                List<OPSTRPSH> offline = new List<OPSTRPSH>();
                offline = await _database.Table<OPSTRPSH>().Where(sid => sid.ID == ship.ID).ToListAsync();
                if (offline.Count > 0)
                {
                    await _database.UpdateAsync(ship);
                }
                else
                {
                    await _database.InsertAsync(ship);
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /// <summary>
    /// Single-row form of UpdateOfflineOPSTRPSH, with the same stamp and the same upsert by ID.
    /// </summary>
    public async Task<bool> UpdateLocalOPSTRPSH(OPSTRPSH ship)
    {
        try
        {
            await InitAsync();
            string[] UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            ship.ChangeUser = UserRec[1];
            ship.ChangeDate = DateTime.Now;
            List<OPSTRPSH> offline = new List<OPSTRPSH>();
            offline = await _database.Table<OPSTRPSH>().Where(sid => sid.ID == ship.ID).ToListAsync();
            if (offline.Count > 0)
            {
                await _database.UpdateAsync(ship);
            }
            else
            {
                await _database.InsertAsync(ship);
            }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*Used For Updating the OPSTRPIT Local*/
    public async Task<bool> UpdateOfflineOPSTRPIT(List<OPSTRPIT> items)
    {
        // Item rows are matched on TRPITID rather than ID and get no user or time stamp. Two items
        // sharing a TRPITID are therefore treated as the same row by this lookup.
        try
        {
            await InitAsync();
            foreach (var item in items)
            {
                List<OPSTRPIT> offline = new List<OPSTRPIT>();
                offline = await _database.Table<OPSTRPIT>().Where(cid => cid.TRPITID == item.TRPITID).ToListAsync();
                if (offline.Count > 0)
                {
                    await _database.UpdateAsync(item);
                }
                else
                {
                    await _database.InsertAsync(item);
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /// <summary>
    /// Single-row form of UpdateOfflineOPSTRPIT, matched on TRPITID.
    /// </summary>
    public async Task<bool> UpdateLocalOPSTRPIT( OPSTRPIT item)
    {
        try
        {
            await InitAsync();
            List<OPSTRPIT> offline = new List<OPSTRPIT>();
            offline = await _database.Table<OPSTRPIT>().Where(cid => cid.TRPITID == item.TRPITID).ToListAsync();
            if (offline.Count > 0)
            {
                await _database.UpdateAsync(item);
            }
            else
            {
                await _database.InsertAsync(item);
            }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*Used For Updating the OPSTRPIC Local*/
    public async Task<bool> UpdateOfflineOPSTRPIC(List<OPSTRPIC> items)
    {
        // OPSTRPIC rows are also matched on their TRPITID field, with no stamping; the steps are
        // otherwise the same as UpdateOfflineOPSTRPIT.
        try
        {
            await InitAsync();
            foreach (var item in items)
            {
                List<OPSTRPIC> offline = new List<OPSTRPIC>();
                offline = await _database.Table<OPSTRPIC>().Where(cid => cid.TRPITID == item.TRPITID).ToListAsync();
                if (offline.Count > 0)
                {
                    await _database.UpdateAsync(item);
                }
                else
                {
                    await _database.InsertAsync(item);
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /// <summary>
    /// Single-row form of UpdateOfflineOPSTRPIC, matched on TRPITID.
    /// </summary>
    public async Task<bool> UpdateLocalOPSTRPIC(OPSTRPIC item)
    {
        try
        {
            await InitAsync();
            List<OPSTRPIC> offline = new List<OPSTRPIC>();
            offline = await _database.Table<OPSTRPIC>().Where(cid => cid.TRPITID == item.TRPITID).ToListAsync();
            if (offline.Count > 0)
            {
                await _database.UpdateAsync(item);
            }
            else
            {
                await _database.InsertAsync(item);
            }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*Used For Updating the OPSTRPOD Local */
    public async Task<bool> UpdateLocalOPSTRPOD(OPSTRPOD pod)
    {
        // Sets both AddUser and PODRefe to the user record's second entry, then upserts matched on
        // PODFile. Two records with the same PODFile value count as one row. PostLocalOPSP0120T
        // later sends these rows by TRPMSID.
        try
        {
            await InitAsync();
            string[] UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            pod.AddUser = UserRec[1];
            pod.PODRefe = UserRec[1];
            List<OPSTRPOD> tempPod = new List<OPSTRPOD>();
            tempPod = await _database.Table<OPSTRPOD>().Where(pid => pid.PODFile == pod.PODFile).ToListAsync();
            if (tempPod.Count > 0)
            {
                await _database.UpdateAsync(pod);
            }
            else
            {
                await _database.InsertAsync(pod);
            }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }


    /* Used for Updating Onboard Driver Detail Table*/
    public async Task<bool> UpdateLocalDriverDetail(DriverDetail dd)
    {
        // Upserts the driver detail matched on DeviceID. ValidateDriverDetail later reads the Date
        // of the first stored row to decide whether the details are still current.
        try
        {         
            await InitAsync();
            List<DriverDetail> localDriverDetails = new List<DriverDetail>();
            localDriverDetails = await _database.Table<DriverDetail>().Where(did => did.DeviceID == dd.DeviceID).ToListAsync();
            if (localDriverDetails.Count > 0)
            {
                await _database.UpdateAsync(dd);
            }
            else
            {
                await _database.InsertAsync(dd);
            }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }

    /// <summary>
    /// Wraps the single driver detail in a one-table DataSet and posts it with Transaction "SQL" to
    /// api/universe/upddriverdetail. It returns false when offline or after a failed token check,
    /// true on a 200 responseCode, and throws with the server's responseData otherwise.
    /// </summary>
    public async Task<bool> UpdateOnlineDriverDetail(DriverDetail dd)
    {
        try
        {
            List<DriverDetail> DriverDetails = new List<DriverDetail>();
            DriverDetails.Add(dd);
            DataSet postDS = new DataSet();
            // The DataSet is built before the connectivity check, so a model that cannot become a
            // DataTable throws even when offline.
            DataTable driverDetail = ConvertModelListToDataTable(DriverDetails);
            postDS.Tables.Add(driverDetail);
            if (_connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return false;
            }
            UVSubModel sub = new UVSubModel();
            if (!await _authService.ValidateToken())//confirm token is valid
            {
                _navigationManager.NavigateTo("/EclipseLogin");
                return false;
            }
            string token = await _localStorage.GetItemAsync<string>("authToken");
            string[] UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            string AccessType = await _localStorage.GetItemAsync<string>("AccessType");
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // The DataSet is serialized to an indented JSON string, and that string is then
            // embedded in the outer body. jsonData therefore travels as a JSON string nested
            // inside the request JSON.
            string jsondata = JsonConvert.SerializeObject(postDS, Formatting.Indented);
            UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            StringContent content = new StringContent(JsonConvert.SerializeObject(new
            {
                Transaction = "SQL",
                uRec = UserRec,
                jsonData = jsondata,
                Trans = false,
                AccessType = AccessType
            }), Encoding.UTF8, "application/json");
            //check connection if connected make api call to post
            string apiurl = _config["apiLocation"] + _config["postSubEndPoint"];
            // Only this second assignment takes effect, so the post goes to apiLocation followed
            // by api/universe/upddriverdetail.
            apiurl = _config["apiLocation"] + @"api/universe/upddriverdetail";
            HttpResponseMessage response = await _httpClient.PostAsync(apiurl, content);
            // jsondata is reused to hold the response body once the request has been sent.
            jsondata = await response.Content.ReadAsStringAsync();
            //deserialise using the model
            sub = JsonConvert.DeserializeObject<UVSubModel>(jsondata);
            if (sub.responseCode == "200")
            {
                if (sub.APIToken != null)
                {
                    await _localStorage.SetItemAsync<string>("authToken", sub.APIToken);
                    ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(sub.APIToken);
                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", sub.APIToken);//updted authorisation token on the httpclient
                }
                return true;
            }
            else
            {
                throw new Exception(sub.responseData);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    public async Task<bool> UpdateTripAudit()
    {
        try
        {
            await InitAsync();
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    public async Task<bool> UpdateShipmentAudit()
    {
        try
        {
            await InitAsync();
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*sets the offline grdef does not get it if only called in in the getalloffline*/
    public async Task<bool> SetGRDDEF(List<GRDDEF> gDef)
    {
        // Replaces the whole GRDDEF table with the given list: it drops the table, recreates it
        // and inserts the rows one at a time. An empty list leaves an empty table.
        try
        {
            await InitAsync();
            if (_database.Table<GRDDEF>() != null)
            {
                await _database.DropTableAsync<GRDDEF>();
            }
            await _database.CreateTableAsync<GRDDEF>();
            foreach (GRDDEF gd in gDef)
            {
                await _database.InsertAsync(gd);
            }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*Posts the data online returns bool to confirm success*/
    public async Task<bool> PostOPSP0120T(DataSet postDS)
    {
        // Sends a DataSet as an OPSP0120T transaction with Trans set to true to
        // api/universe/universalpost. Offline or after a failed token check it returns false
        // without throwing. PostLocalOPSP0120T relies on that false value to stop and keep the
        // local rows. A non-200 responseCode throws with the server's responseData.
        try
        {
            if (_connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return false;
            }
            UVSubModel sub = new UVSubModel();
            if (!await _authService.ValidateToken())//confirm token is valid
            {
                _navigationManager.NavigateTo("/EclipseLogin");
                return false;
            }
            string token = await _localStorage.GetItemAsync<string>("authToken");
            string[] UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            string AccessType = await _localStorage.GetItemAsync<string>("AccessType");
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // The same nested JSON-string encoding as UpdateOnlineDriverDetail: the whole DataSet
            // goes in jsonData as text.
            string jsondata = JsonConvert.SerializeObject(postDS, Formatting.Indented);
            UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            StringContent content = new StringContent(JsonConvert.SerializeObject(new
            {
                Transaction = "OPSP0120T",
                uRec = UserRec,
                jsonData = jsondata,
                Trans = true,
                AccessType = AccessType
            }), Encoding.UTF8, "application/json");
            //check connection if connected make api call to post
            string apiurl = _config["apiLocation"] + _config["postSubEndPoint"];
            // Only this second assignment takes effect, so the post goes to apiLocation followed
            // by api/universe/universalpost.
            apiurl = _config["apiLocation"] + @"api/universe/universalpost";
            HttpResponseMessage response = await _httpClient.PostAsync(apiurl, content);
            jsondata = await response.Content.ReadAsStringAsync();
            //deserialise using the model
            sub = JsonConvert.DeserializeObject<UVSubModel>(jsondata);
            if (sub.responseCode == "200")
            {
                if (sub.APIToken != null)
                {
                    await _localStorage.SetItemAsync<string>("authToken", sub.APIToken);
                    ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(sub.APIToken);
                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", sub.APIToken);//updted authorisation token on the httpclient
                }
                return true;
            }
            else
            {
                throw new Exception(sub.responseData);
            }
        }
        catch(Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /*Loads All Local Data and Posts it to the handler then clears local data*/
    public async Task<string> PostLocalOPSP0120T()
    {
        // Posts each stored trip separately. Each DataSet holds the trip row, all GRDDEF rows, and
        // that trip's shipments, PODs and both item tables, matched on TRPMSID. The local rows of
        // a trip are deleted only after the server accepts it. On the first false result it
        // returns a failure message: trips already posted are gone locally and the rest remain.
        // When every trip succeeds, or none are stored, it reloads through LoadAllActiveTrips.
        try
        {
            List<OPSTRPMS> localTrips = new List<OPSTRPMS>();
            List<OPSTRPSH> localShipments = new List<OPSTRPSH>();
            List<OPSTRPIC> localItemsC = new List<OPSTRPIC>();
            List<OPSTRPIT> localItemsT = new List<OPSTRPIT>();
            List<OPSTRPOD> localPods = new List<OPSTRPOD>();

            List<GRDDEF> gDef = new List<GRDDEF>();
            await InitAsync();
            localTrips = await _database.Table<OPSTRPMS>().ToListAsync();
            if (localTrips.Count > 0)
            {
                foreach (OPSTRPMS item in localTrips)
                {
                    DataSet postDS = new DataSet();
                    List<OPSTRPMS> tempOPSTRPMS = new List<OPSTRPMS>();
                    tempOPSTRPMS.Add(item);
                    DataTable trpms = ConvertModelListToDataTable(tempOPSTRPMS);
                    postDS.Tables.Add(trpms);
                    // GRDDEF is reread for every trip and added even when it has no rows, unlike
                    // the child tables, which are added only when non-empty.
                    gDef = await _database.Table<GRDDEF>().ToListAsync();
                    DataTable gRefDef = ConvertModelListToDataTable(gDef);
                    postDS.Tables.Add(gRefDef);
                    // The child lists are reassigned on every pass. The deletes below therefore
                    // remove exactly the rows that were sent for this trip.
                    localShipments = await _database.Table<OPSTRPSH>().Where(ts => ts.TRPMSID == item.ID).ToListAsync();
                    if (localShipments.Count > 0)
                    {
                        DataTable trpshts = ConvertModelListToDataTable(localShipments);
                        postDS.Tables.Add(trpshts);
                    }
                    localPods = await _database.Table<OPSTRPOD>().Where(tp => tp.TRPMSID == item.ID).ToListAsync();
                    if (localPods.Count > 0)
                    {
                        DataTable trpod = ConvertModelListToDataTable(localPods);
                        postDS.Tables.Add(trpod);
                    }
                    localItemsC = await _database.Table<OPSTRPIC>().Where(ti => ti.TRPMSID == item.ID).ToListAsync();
                    if (localItemsC.Count > 0)
                    {
                        DataTable trpic = ConvertModelListToDataTable(localItemsC);
                        postDS.Tables.Add(trpic);
                    }
                    localItemsT = await _database.Table<OPSTRPIT>().Where(ti => ti.TRPMSID == item.ID).ToListAsync();
                    if (localItemsT.Count > 0)
                    {
                        DataTable trpit = ConvertModelListToDataTable(localItemsT);
                        postDS.Tables.Add(trpit);
                    }
                    // A thrown server error skips the deletes and leaves propagating through the
                    // catch, so that trip's rows stay in the local tables.
                    if(await PostOPSP0120T(postDS))
                    {
                        // DeleteAsync removes each row by its model's primary key, one row at a
                        // time.
                        await _database.DeleteAsync(item);
                        foreach (OPSTRPSH ship in localShipments)
                        { 
                            await _database.DeleteAsync(ship);
                        }
                        foreach (OPSTRPIC itemc in localItemsC)
                        {
                            await _database.DeleteAsync(itemc);
                        }
                        foreach (OPSTRPIT itemt in localItemsT)
                        {
                            await _database.DeleteAsync(itemt);
                        }
                        foreach (OPSTRPOD pod in localPods)
                        {
                            await _database.DeleteAsync(pod);
                        }
                    }
                    else
                    {
                        // Returning here skips the reload, so the local data left after a partial
                        // post stays exactly as it is.
                        return "Failed To Post Online, Data will remain on local device until you have internet";
                    }
                }
            }
            // Online, this refreshes GENSRCH and the trip tables from the server; offline, it only
            // reads the local tables. Its result is discarded, and if it throws, the whole method
            // throws even though the posts themselves succeeded.
            await LoadAllActiveTrips();//should repull data after posting to clear the local data
            return ("Successfully updated records online");
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /// <summary>
    /// Runs a SEARCH.VEHCM search for the truck ID and returns the GENSRCH rows from the reply.
    /// Unlike the other online calls, it does not check connectivity, and it throws on a
    /// non-success HTTP status before reading the body. A null truckID throws at ToUpper.
    /// </summary>
    public async Task<List<GENSRCH>> GetVehicleList(string truckID)
    {
        try
        { 
            if (!await _authService.ValidateToken())//confirm token is valid
            {
                _navigationManager.NavigateTo("/EclipseLogin");
                return new List<GENSRCH>();
            }
            string token = await _localStorage.GetItemAsync<string>("authToken");
            string[] UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            string AccessType = await _localStorage.GetItemAsync<string>("AccessType");
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            string[] Arguments = new string[1];
            // Uses culture-sensitive upper-casing, so "ab12" is sent as "AB12".
            Arguments[0] = truckID.ToUpper();
            string access = "SEARCH.VEHCM";
            UserRec = await _localStorage.GetItemAsync<string[]>("Userrec");
            StringContent content = new StringContent(JsonConvert.SerializeObject(new
            {
                Access = access,
                UserRec = UserRec,
                Arguments = Arguments,
                Trans = false,
                AccessType = AccessType
            }), Encoding.UTF8, "application/json");
            //check connection if connected make api call to post
            string apiurl = _config["apiLocation"] + _config["getSubEndPoint"];
            apiurl = _config["apiLocation"] + @"api/universe/universalget";
            HttpResponseMessage response = await _httpClient.PostAsync(apiurl, content);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception("There was an error calling the API");
            }
            UVSubModel sub = new UVSubModel();
            string result = await response.Content.ReadAsStringAsync();
            sub = JsonConvert.DeserializeObject<UVSubModel>(result);
            if (sub.responseCode != "200")
            {
                throw new Exception(sub.responseData);
            }
            List<GENSRCH> retList = new List<GENSRCH>();
            result = JsonConvert.SerializeObject(JsonConvert.DeserializeObject<DataSet>(sub.responseData).Tables["GENSRCH"]);
            retList = JsonConvert.DeserializeObject<List<GENSRCH>>(result);
            // The refreshed token is stored only after the result has been parsed, so a parse
            // failure leaves the old token in place.
            if (sub.APIToken != null)
            {
                await _localStorage.SetItemAsync<string>("authToken", sub.APIToken);
                ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(sub.APIToken);
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", sub.APIToken);//updted authorisation token on the httpclient
            }
            return retList;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }

    }
    /*Used For Converting model lists to Datatables*/
    public DataTable ConvertModelListToDataTable<T>(List<T> modelList)
    {
        // Uses reflection to build a DataTable: one column per public property of T, typed by that
        // property, and one row per model filled from the property values. DataTable columns
        // cannot take Nullable<T> types, so a model with such a property makes Columns.Add throw.
        try
        {
            bool firstCheck = true;
            DataTable dataTable = new DataTable();

            // Add columns based on the properties of the model
            PropertyInfo[] properties = typeof(T).GetProperties();
            foreach (var property in properties)
            {
                dataTable.Columns.Add(property.Name, property.PropertyType);
            }

            // Add rows based on the property values of each model
            foreach (var model in modelList)
            {
                // The table name is set from the first model's runtime type name, so a list of
                // OPSTRPMS yields a table named "OPSTRPMS". An empty list leaves the table
                // unnamed, which is why most callers add a table only when its list has rows.
                if(firstCheck)
                {
                    dataTable.TableName = model.GetType().Name;
                    firstCheck = false;
                }
                var dataRow = dataTable.NewRow();
                foreach (var property in properties)
                {
                    // Values are copied by column name. Rows therefore line up with the columns
                    // added above, whatever order GetProperties returns them in.
                    dataRow[property.Name] = property.GetValue(model);
                }

                dataTable.Rows.Add(dataRow);
            }
            return dataTable;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }

    /// <summary>
    /// Returns the stored access type. The load methods branch on the values MV, MD and MU, and any
    /// other value leaves their search arguments null.
    /// </summary>
    public async Task<string> GetAccessType()
    {
        try
        {
            string access = await  _localStorage.GetItemAsync<string>("AccessType");
            return access;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /// <summary>
    /// Returns true only when at least one DriverDetail row exists and the first row's Date is no
    /// more than one day older than now. A Date 30 hours old gives false; one 10 hours old gives
    /// true. An empty table gives false.
    /// </summary>
    public async Task<bool> ValidateDriverDetail()
    {
        try
        {
            await InitAsync();
            List<DriverDetail> localDD = new List<DriverDetail>();
            localDD = await _database.Table<DriverDetail>().ToListAsync();
            if (localDD.Count > 0)
            {
                if (localDD[0].Date < DateTime.Now.AddDays(-1))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
    /// <summary>
    /// Deletes the DriverDetail rows one by one through DeleteAsync. It returns true whether or not
    /// any rows existed, and afterwards ValidateDriverDetail returns false.
    /// </summary>
    public async Task<bool> DeleteDriverDetail()
    {
        try
        {
            List<DriverDetail> localDD = new List<DriverDetail>();
            await InitAsync();
            localDD = await _database.Table<DriverDetail>().ToListAsync();
            if (localDD.Count > 0)
            {
                foreach (DriverDetail d in localDD)
                {
                    await _database.DeleteAsync(d);
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
    }
}
