/*
 * Calls the hotel information API. Each method sends one request, by POST with a JSON body or by
 * GET, and maps the reply into a ServiceResponseModel using the same three failure checks. A
 * non-2xx status, an empty body, or a body that deserializes to null gives a new result with
 * Success false and a fixed message. A usable body is returned whole, carrying the server's own
 * Success, Message and data. The methods share only the injected HttpClient and none calls
 * another, so they can be called in any order; none catches exceptions, so network errors and
 * malformed JSON reach the caller.
 */
using ESS.Server.Core.Responses;
using HotelReservation.Client.Interfaces;
using HotelReservation.Client.Models;
using HotelReservation.Shared.HotelInformationModels;
using HotelReservation.Shared.Interfaces;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using static System.Net.WebRequestMethods;
using System;
using System.Net.Http.Json;
namespace HotelReservation.Client.Services
{
    public class HotelInformationService : IHotelInformationService
    {
        /// <summary>
        /// Shared by every method; the relative endpoint paths resolve against its base address.
        /// </summary>
        private readonly HttpClient httpClient;

        public HotelInformationService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// Posts the request model as JSON. The result type comes from the generic argument given
        /// to DeserializeObject, so the body must match ServiceResponseModel of HotelDetailsModel.
        /// </summary>
        public async Task<ServiceResponseModel<HotelDetailsModel>> GetHotelDetails(GetHotelDetailsModel getHotelDetailsModel)
        {
            var response = await httpClient.PostAsJsonAsync("api/hotelinformation/gethoteldetails", getHotelDetailsModel);
            ServiceResponseModel<HotelDetailsModel> result;
            if (response.IsSuccessStatusCode)
            {
                var apiResponse = await response.Content.ReadAsStringAsync();
                // A success status with no body is still reported as a failure.
                if (string.IsNullOrEmpty(apiResponse))
                {
                    result = new ServiceResponseModel<HotelDetailsModel>();
                    result.Message = "Unable to retrieve hotel details.";
                    result.Success = false;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ServiceResponseModel<HotelDetailsModel>>(apiResponse);

                    // Null here means the body parsed as the JSON literal null; it is replaced so
                    // callers never receive null.
                    if (result == null)
                    {
                        result = new ServiceResponseModel<HotelDetailsModel>();
                        result.Message = "Unable to retrieve hotel details.";
                        result.Success = false;
                    }
                }
            }
            else
            {
                result = new ServiceResponseModel<HotelDetailsModel>();
                result.Message = "Unable to retrieve hotel details.";
                result.Success = false;
            }
            return result;
        }

        /// <summary>
        /// transactionId is concatenated directly as the last path segment. A null id becomes an
        /// empty string, so the request path then ends in a slash.
        /// </summary>
        public async Task<ServiceResponseModel<ConfirmationDetailsModel>> GetConfirmationDetails(string transactionId)
        {
            var response = await httpClient.GetAsync("api/hotelinformation/getconfirmationdetails/" + transactionId);
            ServiceResponseModel<ConfirmationDetailsModel> result;
            // Uses the same three failure checks as GetHotelDetails, and the failure text is also
            // the hotel-details message.
            if (response.IsSuccessStatusCode)
            {
                var apiResponse = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(apiResponse))
                {
                    result = new ServiceResponseModel<ConfirmationDetailsModel>();
                    result.Message = "Unable to retrieve hotel details.";
                    result.Success = false;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ServiceResponseModel<ConfirmationDetailsModel>>(apiResponse);

                    if (result == null)
                    {
                        result = new ServiceResponseModel<ConfirmationDetailsModel>();
                        result.Message = "Unable to retrieve hotel details.";
                        result.Success = false;
                    }
                }
            }
            else
            {
                result = new ServiceResponseModel<ConfirmationDetailsModel>();
                result.Message = "Unable to retrieve hotel details.";
                result.Success = false;
            }
            return result;
        }

        /// <summary>
        /// Posts the analytics request and expects a list as the data. It shares its request model
        /// with GetAnalytics but calls a different endpoint and yields a different element type.
        /// </summary>
        public async Task<ServiceResponseModel<List<AnalyticDetailsModel>>> GetAnalyticCodes(GetAnalyticsModel getAnalyticsModel)
        {
            var response = await httpClient.PostAsJsonAsync("api/hotelinformation/getanalyticcodes", getAnalyticsModel);
            ServiceResponseModel<List<AnalyticDetailsModel>> result;
            if (response.IsSuccessStatusCode)
            {
                var apiResponse = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(apiResponse))
                {
                    result = new ServiceResponseModel<List<AnalyticDetailsModel>>();
                    result.Message = "Unable to retrieve hotel details.";
                    result.Success = false;
                }
                else
                {
                    // The whole list is built during deserialization. An empty JSON array gives an
                    // empty list alongside whatever Success value the server sent.
                    result = JsonConvert.DeserializeObject<ServiceResponseModel<List<AnalyticDetailsModel>>>(apiResponse);

                    if (result == null)
                    {
                        result = new ServiceResponseModel<List<AnalyticDetailsModel>>();
                        result.Message = "Unable to retrieve hotel details.";
                        result.Success = false;
                    }
                }
            }
            else
            {
                result = new ServiceResponseModel<List<AnalyticDetailsModel>>();
                result.Message = "Unable to retrieve hotel details.";
                result.Success = false;
            }
            return result;
        }

        /// <summary>
        /// Same flow as GetAnalyticCodes, posting to the getanalytics endpoint and reading
        /// ScriptDetailsModel items.
        /// </summary>
        public async Task<ServiceResponseModel<List<ScriptDetailsModel>>> GetAnalytics(GetAnalyticsModel getAnalyticsModel)
        {
            var response = await httpClient.PostAsJsonAsync("api/hotelinformation/getanalytics", getAnalyticsModel);
            ServiceResponseModel<List<ScriptDetailsModel>> result;

            if (response.IsSuccessStatusCode)
            {
                var apiResponse = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(apiResponse))
                {
                    result = new ServiceResponseModel<List<ScriptDetailsModel>>();
                    result.Message = "Unable to retrieve hotel details.";
                    result.Success = false;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ServiceResponseModel<List<ScriptDetailsModel>>>(apiResponse);

                    if (result == null)
                    {
                        result = new ServiceResponseModel<List<ScriptDetailsModel>>();
                        result.Message = "Unable to retrieve hotel details.";
                        result.Success = false;
                    }
                }
            }
            else
            {
                result = new ServiceResponseModel<List<ScriptDetailsModel>>();
                result.Message = "Unable to retrieve hotel details.";
                result.Success = false;
            }
            return result;
        }

        /// <summary>
        /// Throws NotSupportedException at the call itself and not through the returned task,
        /// because the method is not async, so the exception surfaces before any await.
        /// </summary>
        public Task<ServiceResponseModel<PaymentControlsListModel>> GetPaymentControls(short? hotelId = null)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Posts the web setup request; when the body is usable, the server's result passes through
        /// unchanged.
        /// </summary>
        public async Task<ServiceResponseModel<WebSetupModel>> GetWebSetup(GetWebSetupModel getWebSetupModel)
        {
            var response = await httpClient.PostAsJsonAsync("api/hotelinformation/getwebsetup", getWebSetupModel);
            ServiceResponseModel<WebSetupModel> result;

            if (response.IsSuccessStatusCode)
            {
                var apiResponse = await response.Content.ReadAsStringAsync();
                // An empty body, a null parse and a failed status all end in the same failed
                // result, so callers cannot tell them apart by Message.
                if (string.IsNullOrEmpty(apiResponse))
                {
                    result = new ServiceResponseModel<WebSetupModel>();
                    result.Message = "Unable to retrieve hotel details.";
                    result.Success = false;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ServiceResponseModel<WebSetupModel>>(apiResponse);

                    if (result == null)
                    {
                        result = new ServiceResponseModel<WebSetupModel>();
                        result.Message = "Unable to retrieve hotel details.";
                        result.Success = false;
                    }
                }
            }
            else
            {
                result = new ServiceResponseModel<WebSetupModel>();
                result.Message = "Unable to retrieve hotel details.";
                result.Success = false;
            }
            return result;
        }
    }
}
