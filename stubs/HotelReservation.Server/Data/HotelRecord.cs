// Stand-in for the hotel booking API server: one hotel of hotels.json.
using HotelReservation.Shared.DataCapModels;
using HotelReservation.Shared.GuestInformationModels;
using HotelReservation.Shared.HotelInformationModels;

namespace HotelReservation.Server.Data;

public class HotelRecord
{
    public short HotelId { get; set; }
    public string HotelName { get; set; } = "";
    public string HotelInfo { get; set; } = "";
    public HotelAddressModel HotelAddressModel { get; set; } = new();
    public string Phone { get; set; } = "";
    public string Email { get; set; } = "";
    public string CancellationPolicy { get; set; } = "";
    public WebSetupModel WebSetupModel { get; set; } = new();
    public List<AnalyticDetailsModel> AnalyticCodes { get; set; } = new();
    public List<ScriptDetailsModel> Scripts { get; set; } = new();
    public string FeeLabel { get; set; } = "";
    public decimal TaxPercent { get; set; }
    public decimal ResortFeePerNight { get; set; }
    public bool ShouldAskChildrenQuestion { get; set; }
    public List<RoomTypeRecord> RoomTypes { get; set; } = new();
    public List<RateRecord> Rates { get; set; } = new();
    public List<RequestModel> RequestModels { get; set; } = new();
    public List<RuleRecord> Rules { get; set; } = new();
    public DataCapTokenIntegrationModel? DataCapTokenIntegrationModel { get; set; }
}
