/*
 * The five card brands that BookingResultModel's nullable CcTypeModel can name.
 */
namespace HotelReservation.Shared.ReservationInformationModels;

public enum CcTypeModel
{
    Visa,
    AmericanExpress,
    MasterCard,
    Discover,
    DinersClub
}
