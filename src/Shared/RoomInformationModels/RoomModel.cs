/*
 * One room type within a RateModel: id, RoomType, RmDscr, image addresses, a RoomOrder integer,
 * and nullable nightly average rate, tax, fee and total.
 */
namespace HotelReservation.Shared.RoomInformationModels;

public class RoomModel
{
    public int RmTypeId { get; set; }
    public string? RoomType { get; set; }
    public string? RmDscr { get; set; }
    public List<string>? RoomImageUrls { get; set; }
    public int RoomOrder { get; set; }
    public decimal? NightlyAvgRate { get; set; }
    public decimal? NightlyAvgTax { get; set; }
    public decimal? NightlyAvgFee { get; set; }
    public decimal? NightlyAvgTotal { get; set; }
}
