// The small working replacement of the app's web service: the SOAP operations the app calls.
using System.Data;
using System.Globalization;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Xml.Serialization;

namespace ActivateServer;

/// <summary>The reply of most operations: a '~'-separated status string, or a table.</summary>
[XmlType(Namespace = "http://tempuri.org/")]
public class hartDataMobile
{
    public string stringy { get; set; }
    public DataTable dataTable { get; set; }
}

/// <summary>Credentials are accepted as they come: they are encrypted with a key this stand-in lacks.</summary>
[ServiceContract(Name = "androidActivateN", Namespace = "http://tempuri.org/")]
public class ActivateService(Store store, IConfiguration config)
{
    const string NS = "http://tempuri.org/"; // SOAP actions as the web reference sends them: NS + operation
    static readonly CultureInfo GB = CultureInfo.GetCultureInfo("en-GB");
    static string D(DateTime d) => d.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
    static hartDataMobile H(string s) => new() { stringy = s };
    static string Squash(string s) => (s ?? "").Replace(" ", "").ToUpperInvariant();

    /// <summary>Parses the app's "dd MMM yyyy" (also other en-GB or invariant forms).</summary>
    static bool TryDate(string s, out DateTime d)
    {
        s = (s ?? "").Trim();
        bool ok = DateTime.TryParseExact(s, "dd MMM yyyy", GB, DateTimeStyles.None, out d)
            || DateTime.TryParseExact(s, "dd MMM yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
            || DateTime.TryParse(s, GB, DateTimeStyles.None, out d)
            || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        d = DateTime.SpecifyKind(d.Date, DateTimeKind.Unspecified);
        return ok;
    }

    [OperationContract(Action = NS + "returnToken")] public string returnToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
    [OperationContract(Action = NS + "returnCurrentVersion")] public string returnCurrentVersion() => config["CurrentVersion"] ?? "7.0";
    [OperationContract(Action = NS + "getPrivacyPolicyURL")] public string getPrivacyPolicyURL() => config["PrivacyPolicyUrl"] ?? "https://www.cyvonix.example/privacy";
    [OperationContract(Action = NS + "getCyvonixDirect")] public string getCyvonixDirect() => config["CyvonixDirectUrl"] ?? "https://www.cyvonix.example/";

    /// <summary>The marketing page.</summary>
    [OperationContract(Action = NS + "getMarketingText")]
    public string getMarketingText()
    {
        string site = getCyvonixDirect(), tel = config["MarketingPhone"] ?? "01234567890";
        return "<html><body style=\"font-family:arial;text-align:center;color:navy\">"
            + "<h2>Welcome to Cyvonix</h2><p>Confirm your next delivery in a few taps, from home or from your care home.</p>"
            + $"<p><a href=\"{site}\">Visit the Cyvonix website</a></p>"
            + $"<p><a href=\"tel:{tel}\">Call us on {tel}</a></p>"
            + "<p><a href=\"https://app.example/nextpage\">Continue</a></p></body></html>";
    }

    hartDataMobile OwnLogin(OwnHome o, string passcode, bool withClientId)
    {
        lock (store)
        {
            if (o == null || o.Passcode != (passcode ?? "").Trim()) return H("INVALIDLOGIN~");
            return H(o.Status switch
            {
                "ACCOUNTSTOPPED" => "ACCOUNTSTOPPED~" + o.Reason,
                "NOTACTIVATED" => "NOTACTIVATED~" + D(o.Delivery) + (withClientId ? "~" + o.ClientId : ""),
                _ => o.Status + "~" + D(o.Delivery),
            });
        }
    }

    OwnHome ByClient(string clientId) => store.OwnHome.FirstOrDefault(o => o.ClientId.ToString() == (clientId ?? "").Trim());
    CareHome Home(string homeId) => store.CareHomes.FirstOrDefault(h => string.Equals(h.HomeId, (homeId ?? "").Trim(), StringComparison.OrdinalIgnoreCase));

    [OperationContract(Action = NS + "getIVR_AndroidN")]
    public hartDataMobile getIVR_AndroidN(string loginId, string passcode, string credentials)
        => OwnLogin(store.OwnHome.FirstOrDefault(o => o.Login == (loginId ?? "").Trim()), passcode, true);

    [OperationContract(Action = NS + "getIVRN")]
    public hartDataMobile getIVRN(string clientId, string passcode, string credentials) => OwnLogin(ByClient(clientId), passcode, false);

    [OperationContract(Action = NS + "getRHIVRN")]
    public hartDataMobile getRHIVRN(string homeId, string postcode, string credentials)
    {
        lock (store)
        {
            var h = Home(homeId);
            if (h == null || Squash(h.Postcode) != Squash(postcode)) return H("INVALIDLOGIN~");
            if (h.Stopped != null) return H("ACCOUNTSTOPPED~" + h.Stopped);
            return H("RHPRESENT~" + D(h.Residents.Min(r => r.Delivery)));
        }
    }

    [OperationContract(Action = NS + "getRHnameN")]
    public hartDataMobile getRHnameN(string homeId, string credentials)
    {
        lock (store) return H(Home(homeId)?.Name ?? "");
    }

    /// <summary>The home's residents: number, dateofdel, delactiv (null = not yet asked), clientid, name.</summary>
    [OperationContract(Action = NS + "getRHIVRcut_AndroidN")]
    public hartDataMobile getRHIVRcut_AndroidN(string homeId, string credentials)
    {
        var t = new DataTable("residents");
        t.Columns.Add("number", typeof(string));
        t.Columns.Add("dateofdel", typeof(DateTime)).DateTimeMode = DataSetDateTime.Unspecified;
        t.Columns.Add("delactiv", typeof(bool));
        t.Columns.Add("clientid", typeof(int));
        t.Columns.Add("name", typeof(string));
        lock (store)
        {
            int n = 0;
            foreach (var r in Home(homeId)?.Residents ?? new())
                t.Rows.Add((++n).ToString(), r.Delivery, r.Activated.HasValue ? r.Activated.Value : DBNull.Value, r.ClientId, r.Name);
        }
        return new hartDataMobile { stringy = "", dataTable = t };
    }

    /// <summary>The given date, then the next working days (Mon-Fri): five dates in all.</summary>
    [OperationContract(Action = NS + "getDates")]
    public hartDataMobile getDates(string day, string month, string year, string id, string credentials)
    {
        DateTime d;
        try { d = new DateTime(int.Parse(year), int.Parse(month), int.Parse(day)); }
        catch (Exception) { return H(""); }
        var dates = new List<string> { D(d) };
        while (dates.Count < 5)
        {
            d = d.AddDays(1);
            if (d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday) dates.Add(D(d));
        }
        return H(string.Join("~", dates));
    }

    [OperationContract(Action = NS + "activateIVRN")]
    public hartDataMobile activateIVRN(string clientId, string date, string name, bool catalogue, string credentials)
    {
        if (!TryDate(date, out var d)) return H("BAD DATE " + date);
        lock (store)
        {
            var o = ByClient(clientId);
            if (o == null) return H("UNKNOWN CLIENT " + clientId);
            if (o.Status == "ACCOUNTSTOPPED") return H("ACCOUNT STOPPED");
            (o.Status, o.Delivery, o.ActivatedBy) = ("ALLREADYACTIVE", d, name);
            o.Catalogue |= catalogue;
        }
        return H("DONE");
    }

    /// <summary>Activates, for the date, each resident whose row is ticked in the "tf" column the app added.</summary>
    [OperationContract(Action = NS + "activateIVRrhN")]
    public hartDataMobile activateIVRrhN(DataTable residents, string date, string name, string credentials)
    {
        if (!TryDate(date, out var d)) return H("BAD DATE " + date);
        if (residents == null || !residents.Columns.Contains("clientid") || !residents.Columns.Contains("tf"))
            return H("NO RESIDENT TICKED");
        var ids = residents.Rows.Cast<DataRow>().Where(r => r["tf"] is bool b && b).Select(r => r["clientid"] is DBNull ? -1 : Convert.ToInt32(r["clientid"])).ToList();
        if (ids.Count == 0) return H("NO RESIDENT TICKED");
        lock (store)
        {
            var all = store.CareHomes.Where(h => h.Stopped == null).SelectMany(h => h.Residents).ToList();
            var missing = ids.Where(id => all.All(r => r.ClientId != id)).ToList();
            if (missing.Count > 0) return H("UNKNOWN RESIDENT " + string.Join(",", missing));
            foreach (var r in all.Where(r => ids.Contains(r.ClientId))) (r.Activated, r.Delivery) = (true, d);
        }
        return H("DONE");
    }

    /// <summary>Sends a 6-digit code: the line on standard output stands in for the text and e-mail gateways.</summary>
    [OperationContract(Action = NS + "sendValidationCode")]
    public hartDataMobile sendValidationCode(string via, string address, string credentials)
    {
        string kind = (via ?? "").Trim().ToUpperInvariant() switch { "S" => "SMS", "E" => "Email", _ => null };
        if (kind == null) return H("BAD VIA " + via);
        if (string.IsNullOrWhiteSpace(address)) return H("NO ADDRESS");
        string code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
        lock (Console.Out)
        {
            Console.Out.WriteLine($"{kind} to {address.Trim()}: {code}");
            Console.Out.Flush();
        }
        return H(code);
    }
}
