/*
 * Holds shared client-side state as settable nullable properties with no logic of its own, so
 * components exchange data by reading and assigning them.
 */
using ESS.WebAssembly.Utilities.Scripts.Models;
using HotelReservation.Shared.HotelInformationModels;
using HotelReservation.Shared.ReservationInformationModels;
using HotelReservation.Shared.RoomInformationModels;

namespace HotelReservation.Client.Services
{
    public class AppDataService
    {
        public ReservationModel? ReservationModel { get; set; }
        public IEnumerable<RoomDailyCostModel>? RoomDailyCostModels { get; set; }
        public IEnumerable<RateModel>? RateModels { get; set; }
        public BookingResultModel? BookingResultModel { get; set; }
        public RoomFormDataModel? RoomFormDataModel { get; set; }
        public HotelDetailsModel? HotelDetailsModel { get; set; }
        public string? Key { get; set; }
        /// <summary>
        /// ScriptsInit treats null here as "not loaded yet" and fills it on its first successful
        /// fetch.
        /// </summary>
        public IEnumerable<ScriptModel>? ScriptModels { get; set; }
        public WebSetupModel? WebLayoutSetupModel { get; set; }
    }
}
