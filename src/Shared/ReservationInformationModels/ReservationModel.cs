/*
 * One reservation for a short HotelId: the chosen room and stay, guest details and an optional
 * GoogleAdId; BookingModel and GetElementTransactionUrlModel carry it.
 */
using HotelReservation.Shared.GuestInformationModels;
using HotelReservation.Shared.RoomInformationModels;

namespace HotelReservation.Shared.ReservationInformationModels;

public class ReservationModel
{
    public short HotelId { get; set; }
    public string? GoogleAdId { get; set; }
    public RoomInformationModel? RoomInformationModel { get; set; }
    public GuestInformationModel? GuestInformationModel { get; set; }
}
