/*
 * Loads guest form data for a hotel id, wrapped in a ServiceResponseModel.
 */
using ESS.Server.Core.Responses;
using HotelReservation.Shared.GuestInformationModels;

namespace HotelReservation.Shared.Interfaces;

public interface IGuestInformationService
{
    Task<ServiceResponseModel<GuestFormDataModel>> GetGuestFormDataModel(short hotelId);
}
