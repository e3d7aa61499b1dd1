/*
 * Asynchronous hotel queries whose results come wrapped in ServiceResponseModel, so callers check
 * Success before reading Data, as MainLayout does. GetAnalyticCodes and GetAnalytics share one
 * request type but return different lists, and GetPaymentControls' hotel id defaults to null.
 */
using ESS.Server.Core.Responses;
using HotelReservation.Shared.HotelInformationModels;

namespace HotelReservation.Shared.Interfaces;

public interface IHotelInformationService
{
    Task<ServiceResponseModel<HotelDetailsModel>> GetHotelDetails(GetHotelDetailsModel getHotelDetailsModel);
    Task<ServiceResponseModel<ConfirmationDetailsModel>> GetConfirmationDetails(string transactionId);
    Task<ServiceResponseModel<List<AnalyticDetailsModel>>> GetAnalyticCodes(GetAnalyticsModel getAnalyticsModel);
    Task<ServiceResponseModel<List<ScriptDetailsModel>>> GetAnalytics(GetAnalyticsModel getAnalyticsModel);
    Task<ServiceResponseModel<PaymentControlsListModel>> GetPaymentControls(short? hotelId = null);
    Task<ServiceResponseModel<WebSetupModel>> GetWebSetup(GetWebSetupModel getWebSetupModel);
}
