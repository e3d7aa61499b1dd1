// Stand-in for the hotel booking API server: the hotels read from hotels.json, and in memory the
// pending card-frame setups, the issued DataCap tokens and the bookings made.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;
using HotelReservation.Server.CardServices;

namespace HotelReservation.Server.Data;

public class HotelStore
{
    private readonly ConcurrentDictionary<short, int> _confirmationNumbers = new();

    public HotelStore()
    {
        var options = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        options.Converters.Add(new JsonStringEnumConverter());
        Data = JsonSerializer.Deserialize<HotelsFile>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "hotels.json")), options)!;
    }

    public HotelsFile Data { get; }

    /// <summary>
    /// The hotel's date; availability rules by days from today count from it. Its kind is left
    /// unspecified so that it is sent without an offset and the browser's time zone never moves it.
    /// </summary>
    public DateTime Today => new DateTime(DateTime.Today.Ticks);

    public ConcurrentDictionary<string, ElementSetup> ElementSetups { get; } = new();

    public ConcurrentDictionary<string, CardResult> DataCapTokens { get; } = new();

    /// <summary>
    /// The hotel of each booking, by its TransactionId.
    /// </summary>
    public ConcurrentDictionary<string, short> Bookings { get; } = new();

    public HotelRecord? Hotel(short? hotelId)
        => Data.Hotels.FirstOrDefault(h => h.HotelId == hotelId);

    /// <summary>
    /// Confirmation numbers run in a sequence for each hotel: 1001, 1002, ...
    /// </summary>
    public string NextConfirmationNumber(short hotelId)
        => $"{hotelId}-{_confirmationNumbers.AddOrUpdate(hotelId, 1001, (id, number) => number + 1)}";
}
