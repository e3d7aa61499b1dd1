/*
 * Booking contract: books a reservation or fetches an element transaction URL, each result wrapped
 * in a ServiceResponseModel.
 */
using ESS.Server.Core.Responses;
using HotelReservation.Shared.ReservationInformationModels;

namespace HotelReservation.Client.Interfaces;

public interface IBookingService
{
    Task<ServiceResponseModel<BookingResultModel>> BookReservation(BookingModel bookingModel);
    Task<ServiceResponseModel<ElementTransactionUrlResultModel>> GetElementTransactionUrl(GetElementTransactionUrlModel getElementTransactionUrlModel);
}
