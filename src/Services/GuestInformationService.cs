/*
 * Fetches the default guest form data for a hotel from the server API with a single GET and wraps
 * the reply in a ServiceResponseModel. A failed status, an empty body, or a body that deserializes
 * to null each produce a new result with Success false and the same message. Otherwise the
 * server's deserialized result, including its own Success and Message, is returned as is.
 */
using HotelReservation.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using static System.Net.WebRequestMethods;
using System.Net;
using System.Net.Http.Json;
using HotelReservation.Shared.Interfaces;
using ESS.Server.Core.Responses;
using HotelReservation.Shared.GuestInformationModels;

namespace HotelReservation.Client.Services
{
    public class GuestInformationService : IGuestInformationService
    {
        /// <summary>
        /// Requests use a relative path, resolved against this client's base address.
        /// </summary>
        private readonly HttpClient httpClient;

        public GuestInformationService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<ServiceResponseModel<GuestFormDataModel>> GetGuestFormDataModel(short hotelId)
        {
            // The hotel id goes into the path as its number. Exceptions from the request or from
            // malformed JSON are not caught and reach the caller.
            var response = await httpClient.GetAsync($"api/guestinformation/getguestformdatamodel/{hotelId}");

            ServiceResponseModel<GuestFormDataModel> result;

            if (response.IsSuccessStatusCode)
            {
                var apiResponse = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(apiResponse))
                {
                    result = new ServiceResponseModel<GuestFormDataModel>();
                    result.Message = "Unable to retrieve default guest form data.";
                    result.Success = false;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ServiceResponseModel<GuestFormDataModel>>(apiResponse);

                    // Null means the body was the JSON literal null; it is replaced so the caller
                    // always gets a result object.
                    if (result == null)
                    {
                        result = new ServiceResponseModel<GuestFormDataModel>();
                        result.Message = "Unable to retrieve default guest form data.";
                        result.Success = false;
                    }
                }
            }
            else
            {
                result = new ServiceResponseModel<GuestFormDataModel>();
                result.Message = "Unable to retrieve default guest form data.";
                result.Success = false;
            }
            return result;
        }
    }
}
