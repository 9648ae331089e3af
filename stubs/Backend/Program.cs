// Stand-in for the transport company's backend API (it can't be had): the endpoints that
// GalveBex's services call, over an in-memory store seeded from seed.json, with the rules the
// callers rely on: device registration, PINs, tokens, trips per user, vehicles, driver details
// and approvals.
using System.Data;
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend;

public record Answer(string responseCode, string responseData, string? APIToken = null);

public class Program
{
    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSingleton(sp => new Store(Path.Combine(builder.Environment.ContentRootPath, builder.Configuration["SeedFile"]!), builder.Configuration));
        var app = builder.Build();
        app.MapPost("/api/oauth/requestregisterdevice", async (Store store, HttpRequest request) => Reply(store.Register(await Body(request))));
        app.MapPost("/api/oauth/loginmobi", async (Store store, HttpRequest request) => Reply(store.Login(await Body(request))));
        app.MapPost("/api/oauth/getmobiversion", (IConfiguration config) => config["LatestVersion"]);
        app.MapPost("/api/universe/universalget", async (Store store, HttpRequest request) => Reply(store.Authorised(request, await Body(request), store.Get)));
        app.MapPost("/api/universe/universalpost", async (Store store, HttpRequest request) => Reply(store.Authorised(request, await Body(request), store.Post)));
        app.MapPost("/api/universe/upddriverdetail", async (Store store, HttpRequest request) => Reply(store.Authorised(request, await Body(request), store.UpdateDriverDetail)));
        app.Run();
    }

    private static async Task<JObject> Body(HttpRequest request) => Store.Parse(await new StreamReader(request.Body).ReadToEndAsync());

    private static IResult Reply(Answer answer) => Results.Text(JsonConvert.SerializeObject(answer), "application/json");
}

public record Caller(string UserID, string DeviceID, string Type);

public class Store
{
    private static readonly string[] DateFormats = { "yyyy-MM-dd", "dd/MM/yyyy" };
    private static readonly Dictionary<string, string> TripKeys = new() { ["OPSTRPMS"] = "ID", ["OPSTRPSH"] = "ID", ["OPSTRPIT"] = "TRPITID", ["OPSTRPIC"] = "TRPITID", ["OPSTRPOD"] = "PODFile" };
    private readonly JObject data;
    private readonly Dictionary<string, (string UserID, string PIN)> devices = new();
    private readonly Dictionary<string, JObject> driverDetails = new();
    private readonly SymmetricSecurityKey key;
    private readonly int tokenMinutes;
    private readonly object gate = new();

    public Store(string seedFile, IConfiguration config)
    {
        data = Parse(File.ReadAllText(seedFile));
        key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(config["TokenKey"]!));
        tokenMinutes = config.GetValue<int>("TokenMinutes");
    }

    public IReadOnlyDictionary<string, JObject> DriverDetails => driverDetails;

    public static JObject Parse(string json) =>
        JsonConvert.DeserializeObject<JObject>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })!;

    private IEnumerable<JObject> Rows(string table) => ((JArray)data[table]!).Cast<JObject>();

    private JObject? User(string? id) => Rows("users").FirstOrDefault(u => (string?)u["ID"] == id);

    public Answer Register(JObject body)
    {
        var arg = body["Arg"]!.ToObject<string?[]>()!;
        var (userID, deviceID, type) = (arg[0], arg[1], arg[2]);
        if (string.IsNullOrWhiteSpace(userID))
            return new("400", "A user ID is required");
        var user = User(userID.ToUpperInvariant());
        if (user == null)
            return new("400", $"User {userID} is not known");
        if ((string?)user["Type"] != type)
            return new("400", $"User {userID} has no access of type {type}");
        if (string.IsNullOrWhiteSpace(deviceID))
            return new("400", "A device ID is required");
        lock (gate)
            devices[deviceID] = ((string)user["ID"]!, "12345");
        return new("200", $"Device registered for {user["FirstName"]} {user["LastName"]}; log in with the first PIN 12345");
    }

    public Answer Login(JObject body)
    {
        string? deviceID = (string?)body["username"];
        lock (gate)
        {
            if (deviceID == null || !devices.TryGetValue(deviceID, out var device))
                return new("400", "This device is not registered");
            if (device.PIN != (string?)body["password"])
                return new("400", "Invalid PIN, please try again");
            var user = User(device.UserID)!;
            string[] userrec = { deviceID, device.UserID, (string)user["Type"]!, (string)user["FirstName"]!, (string)user["LastName"]!, "", "", "", "", $"{user["FirstName"]} {user["LastName"]}" };
            return new("200", JsonConvert.SerializeObject(new { apiToken = Token(new Caller(device.UserID, deviceID, (string)user["Type"]!)), userrec }));
        }
    }

    private string Token(Caller caller)
    {
        var claims = new[] { new Claim("sub", caller.UserID), new Claim("device", caller.DeviceID), new Claim("type", caller.Type) };
        var token = new JwtSecurityToken(claims: claims, expires: DateTime.UtcNow.AddMinutes(tokenMinutes), signingCredentials: new SigningCredentials(key, SecurityAlgorithms.HmacSha256));
        return new JwtSecurityTokenHandler().WriteToken(token);
    }

    public Answer Authorised(HttpRequest request, JObject body, Func<Caller, JObject, Answer> action)
    {
        string header = request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            return new("401", "You are not logged in, please log in again");
        try
        {
            var handler = new JwtSecurityTokenHandler { MapInboundClaims = false };
            var parameters = new TokenValidationParameters { IssuerSigningKey = key, ValidateIssuer = false, ValidateAudience = false, ClockSkew = TimeSpan.Zero };
            var principal = handler.ValidateToken(header[7..].Trim(), parameters, out _);
            var caller = new Caller(principal.FindFirstValue("sub")!, principal.FindFirstValue("device")!, principal.FindFirstValue("type")!);
            lock (gate)
                return action(caller, body);
        }
        catch (SecurityTokenExpiredException)
        {
            return new("401", "Your session has expired, please log in again");
        }
        catch (SecurityTokenException)
        {
            return new("401", "Your session is not valid, please log in again");
        }
    }

    public Answer Get(Caller caller, JObject body)
    {
        if (body["procedure"] != null)
            return Approvals(body);
        string?[] arguments = body["Arguments"]?.ToObject<string?[]>() ?? Array.Empty<string?>();
        switch ((string?)body["Access"])
        {
            case "SEARCH.TRPMS":
                var trips = Rows("OPSTRPMS").Where(t => !((string?)t["TRSTA"] ?? "").Contains("016"));
                trips = caller.Type switch
                {
                    "MD" => trips.Where(t => (string?)t["HorseID"] == arguments[3]),
                    "MV" => trips.Where(t => (string?)t["VENDMID"] == caller.UserID[3..]),
                    _ => trips
                };
                return Tables(new JObject { ["GENSRCH"] = new JArray(trips.Select(t => new JObject
                {
                    ["ID"] = t["ID"], ["TRSTA"] = t["TRSTA"], ["OrderNumber"] = t["OrderNbr"], ["DeliveryRef"] = t["ReferenceNbr"],
                    ["OrderDate"] = t["OrderDate"], ["Supplier"] = t["SupplierName"], ["Customer"] = t["CustomerName"],
                    ["FromSiteName"] = t["FromSiteName"], ["ToSiteName"] = t["ToSiteName"]
                })) });
            case "OPSG0120T":
                string? tripID = arguments.FirstOrDefault();
                var trip = Rows("OPSTRPMS").FirstOrDefault(t => (string?)t["ID"] == tripID);
                if (trip == null)
                    return new("400", $"Trip {tripID} was not found");
                var tables = new JObject { ["OPSTRPMS"] = new JArray(trip) };
                foreach (string table in new[] { "OPSTRPSH", "OPSTRPIT", "OPSTRPIC" })
                    tables[table] = new JArray(Rows(table).Where(r => (string?)r["TRPMSID"] == tripID));
                tables["GRDDEF"] = data["GRDDEF"];
                return Tables(tables);
            case "SEARCH.VEHCM":
                string search = (arguments.FirstOrDefault() ?? "").ToUpperInvariant();
                return Tables(new JObject { ["GENSRCH"] = new JArray(Rows("vehicles").Where(v =>
                    ((string)v["RegistrationNumber"]!).Contains(search) || ((string)v["FleetNumber"]!).Contains(search))) });
            default:
                return new("400", $"Unknown access {body["Access"]}");
        }
    }

    private static Answer Tables(JObject tables) => new("200", tables.ToString(Formatting.None));

    public Answer Post(Caller caller, JObject body)
    {
        if (body["procedure"] != null)
            return Approvals(body);
        if ((string?)body["pgmNumber"] == "SYSP0920T")
            return ResetPin(caller, body);
        if ((string?)body["Transaction"] != "OPSP0120T")
            return new("400", $"Unknown transaction {body["Transaction"] ?? body["pgmNumber"]}");
        var posted = Parse((string)body["jsonData"]!);
        var tripID = (string?)posted["OPSTRPMS"]?[0]?["ID"];
        if (!Rows("OPSTRPMS").Any(t => (string?)t["ID"] == tripID))
            return new("400", $"Trip {tripID} was not found");
        foreach (var (table, keyName) in TripKeys)
        {
            foreach (var row in posted[table]?.Cast<JObject>() ?? Enumerable.Empty<JObject>())
            {
                foreach (var field in row.Properties().Where(p => p.Value.Type == JTokenType.String && Regex.IsMatch(p.Name, "(Date|DatPer)$")))
                    if (DateTime.TryParseExact((string)field.Value!, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        field.Value = date.ToString("yyyy-MM-dd");
                var stored = Rows(table).FirstOrDefault(r => (string?)r[keyName] == (string?)row[keyName]);
                if (stored != null)
                    stored.Merge(row);
                else
                    ((JArray)data[table]!).Add(row);
            }
        }
        return new("200", $"Trip {tripID} updated");
    }

    private Answer ResetPin(Caller caller, JObject body)
    {
        var mobi = Parse((string)body["jsonData"]!)["SYSMOBIR"]![0]!;
        if ((string?)mobi["DeviceID"] != caller.DeviceID || (string?)mobi["RegisterID"] != caller.UserID)
            return new("400", "A PIN can only be changed on the user's own device");
        string pin = (string?)mobi["PIN"] ?? "";
        if (!Regex.IsMatch(pin, @"^\d{5}$"))
            return new("400", "The PIN must be five digits");
        devices[caller.DeviceID] = (caller.UserID, pin);
        return new("200", "PIN changed", Token(caller));
    }

    public Answer UpdateDriverDetail(Caller caller, JObject body)
    {
        var detail = (JObject)Parse((string)body["jsonData"]!)["DriverDetail"]![0]!;
        if ((string?)detail["DeviceID"] != caller.DeviceID)
            return new("400", "Driver details can only be stored for the user's own device");
        var vehicle = Rows("vehicles").FirstOrDefault(v => (string?)v["RegistrationNumber"] == (string?)detail["VehicleReg"]);
        if ((string?)vehicle?["Active"] != "True")
            return new("400", $"Vehicle {detail["VehicleReg"]} is not an active vehicle");
        driverDetails[caller.DeviceID] = detail;
        return new("200", "Driver detail stored");
    }

    private Answer Approvals(JObject body)
    {
        string[] parameters = body["parameters"]!.ToObject<string[]>()!;
        string user = parameters[0];
        var awaiting = Rows("approvals").Where(a => a["Awaiting"]!.Values<string>().Contains(user));
        if ((string?)body["procedure"] == "GET.PROCE")
        {
            var table = new DataTable(parameters[1] == "PUR" ? "PURPORD" : "CRSCRPYH");
            var records = awaiting.Where(a => (string?)a["Type"] == parameters[1]).Select(a => (JObject)a["Record"]!).ToList();
            foreach (var name in records.SelectMany(r => r.Properties().Select(p => p.Name)).Distinct())
                table.Columns.Add(name);
            foreach (var record in records)
                table.Rows.Add(table.Columns.Cast<DataColumn>().Select(c => (object?)(string?)record[c.ColumnName] ?? DBNull.Value).ToArray());
            var set = new DataSet("NewDataSet");
            set.Tables.Add(table);
            var xml = new StringWriter();
            set.WriteXml(xml, XmlWriteMode.WriteSchema);
            return new("200", xml.ToString());
        }
        if ((string?)body["procedure"] != "UPD.PROCE.QUICK")
            return new("400", $"Unknown procedure {body["procedure"]}");
        var (approvalKey, action, timeStamp) = (parameters[1], parameters[2], parameters[3]);
        var approval = awaiting.FirstOrDefault(a => $"{a["Record"]!["DrillDownPGM"]}&{a["Record"]!["ID"] ?? a["Record"]!["CRPYHID"]}" == approvalKey);
        if (approval == null)
            return new("400", $"Nothing under {approvalKey} awaits the approval of {user}");
        var approved = approval["Record"]!;
        if ((string?)approved["TimeStamp"] != timeStamp)
            return new("400", $"{approvalKey} has changed since it was read; refresh and try again");
        if (action != (string?)approved["AcceptAction"] && action != (string?)approved["RejectAction"])
            return new("400", $"Unknown action {action}");
        ((JArray)approval["Awaiting"]!).Where(u => (string?)u == user).ToList().ForEach(u => u.Remove());
        approved["TimeStamp"] = (int.Parse((string)approved["TimeStamp"]!) + 1).ToString();
        return new("200", action == (string?)approved["AcceptAction"] ? "Accepted" : "Rejected");
    }
}
