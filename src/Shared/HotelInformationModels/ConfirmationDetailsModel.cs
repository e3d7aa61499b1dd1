/*
 * Result of GetConfirmationDetails for a transaction id: hotel name, address, phone, email and
 * policy, each nullable.
 */
using HotelReservation.Shared.PolicyModels;

namespace HotelReservation.Shared.HotelInformationModels;

public class ConfirmationDetailsModel
{
    public string? HotelName { get; set; }
    public HotelAddressModel? HotelAddressModel { get; set; }
    public string? Phone { get; set; }
    public string? Email { get; set; }
    public PolicyModel? PolicyModel { get; set; }
}
