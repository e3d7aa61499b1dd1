/*
 * Kinds a RateModel's nullable TransactionTypeModel can take; ValueAdd is the only one.
 */
namespace HotelReservation.Shared.RoomInformationModels;

public enum TransactionTypeModel
{
    ValueAdd
}
