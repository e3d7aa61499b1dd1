/*
 * Option lists for the guest form; each list may be null, and GuestInfoForm then shows an empty
 * select or no requests.
 */
using HotelReservation.Shared.DataCapModels;

namespace HotelReservation.Shared.GuestInformationModels;

public class GuestFormDataModel
{
    public List<TitleModel>? TitleModels { get; set; }
    public List<StateModel>? StateModels { get; set; }
    public List<CountryModel>? CountryModels { get; set; }
    public List<RequestModel>? RequestModels { get; set; }
    public DataCapTokenIntegrationModel? DataCapTokenIntegrationModel { get; set; }
}
