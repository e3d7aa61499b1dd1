/*
 * The room part of a reservation: the chosen RateModel and RoomModel, stay start and nullable end,
 * adult and child counts, and an optional special code.
 */
namespace HotelReservation.Shared.RoomInformationModels;

public class RoomInformationModel
{
    public RateModel? RateModel { get; set; }
    public RoomModel? RoomModel { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public int NumberOfAdults { get; set; }
    public int NumberOfChildren { get; set; }
    public SpecialCodeDetailsModel? SpecialCodeDetailsModel { get; set; }
}
