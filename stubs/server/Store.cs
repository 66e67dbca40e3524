// The small working replacement of the app's web service: its in-memory state, loaded from the seed file.
using System.Text.Json;

namespace ActivateServer;

public class OwnHome
{
    public string Login { get; set; }
    public string Passcode { get; set; }
    public int ClientId { get; set; }
    public string Status { get; set; }          // NOTACTIVATED, ALLREADYACTIVE, ONCALLBACK or ACCOUNTSTOPPED
    public int DeliveryInDays { get; set; }
    public string Reason { get; set; }
    public DateTime Delivery { get; set; }
    public bool Catalogue { get; set; }
    public string ActivatedBy { get; set; }
}

public class Resident
{
    public int ClientId { get; set; }
    public string Name { get; set; }
    public int DeliveryInDays { get; set; }
    public bool? Activated { get; set; }
    public DateTime Delivery { get; set; }
}

public class CareHome
{
    public string HomeId { get; set; }
    public string Postcode { get; set; }
    public string Name { get; set; }
    public string Stopped { get; set; }         // reason, or null while the home is active
    public List<Resident> Residents { get; set; } = new();
}

/// <summary>All the service's data; every access holds the lock on this object.</summary>
public class Store
{
    public List<OwnHome> OwnHome { get; set; } = new();
    public List<CareHome> CareHomes { get; set; } = new();

    static DateTime Today => DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);

    /// <summary>Reads the seed; its day counts are turned into dates from today.</summary>
    public static Store Load(string path)
    {
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        foreach (var o in store.OwnHome) o.Delivery = Today.AddDays(o.DeliveryInDays);
        foreach (var r in store.CareHomes.SelectMany(h => h.Residents)) r.Delivery = Today.AddDays(r.DeliveryInDays);
        return store;
    }
}
