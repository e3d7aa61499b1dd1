/*
 * A token URL and public key, carried in GuestFormDataModel.
 */
namespace HotelReservation.Shared.DataCapModels;

public class DataCapTokenIntegrationModel
{
    public string? TokenUrl { get; set; }
    public string? PublicKey { get; set; }
}
