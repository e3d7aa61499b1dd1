/*
 * Sends booking requests to the server API and turns each HTTP reply into a ServiceResponseModel,
 * so callers check Success and Message instead of status codes. BookReservation posts the booking
 * and turns every failure, including thrown exceptions, into a failed result with one fixed
 * message. GetElementTransactionUrl first stamps a return URL onto the request, built by
 * GetReturnUrl from the navigation base address and the hotel id and key held in the shared
 * AppDataService, and then posts it. A non-empty success body is deserialized as the whole result,
 * so the server's own Success, Message and data pass through unchanged.
 */
using HotelReservation.Client.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using System.Net.Http.Json;
using Newtonsoft.Json;
using HotelReservation.Shared.ReservationInformationModels;
using ESS.Server.Core.Responses;

namespace HotelReservation.Client.Services
{
    public class BookingService : IBookingService
    {
        /// <summary>
        /// Relative request paths such as api/booking/bookreservation are resolved against this
        /// client's base address.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly NavigationManager _navManager;
        /// <summary>
        /// Shared state, read only by GetReturnUrl for the current reservation's hotel id and the
        /// key.
        /// </summary>
        private readonly AppDataService _appDataService;

        public BookingService(HttpClient httpClient, NavigationManager navManager, AppDataService appDataService)
        {
            _httpClient = httpClient;
            _navManager = navManager;
            _appDataService = appDataService;
        }

        /// <summary>
        /// Everything after creating the result sits inside the try, so request and parse failures
        /// come back as Success false instead of exceptions.
        /// </summary>
        public async Task<ServiceResponseModel<BookingResultModel>> BookReservation(BookingModel bookingModel)
        {
            var result = new ServiceResponseModel<BookingResultModel>();
            try
            {
                var response = await _httpClient.PostAsJsonAsync("api/booking/bookreservation", bookingModel);
                // The body is read before the status check, so both branches below can use it.
                var apiResponse = await response.Content.ReadAsStringAsync();

                //Successful
                if (response.IsSuccessStatusCode)
                {
                    // A 2xx reply with no body still counts as a failure.
                    if (string.IsNullOrEmpty(apiResponse))
                    {
                        result.Message = "Unable to book reservation.";
                        result.Success = false;
                    }
                    else
                    {
                        result = JsonConvert.DeserializeObject<ServiceResponseModel<BookingResultModel>>(apiResponse);

                        // DeserializeObject returns null for a body that is the JSON literal null,
                        // so a fresh failed result replaces it and callers never receive null.
                        if (result == null)
                        {
                            result = new ServiceResponseModel<BookingResultModel>();
                            result.Message = "Unable to book reservation.";
                            result.Success = false;
                        }
                    }
                }
                else
                {
                    var validationError = JsonConvert.DeserializeObject<ValidationResponseModel>(apiResponse);

                    result.Message = "Unable to book reservation.";
                    result.Success = false;
                }
            }
            catch (Exception ex)
            {
                result.Message = "Unable to book reservation.";
                result.Success = false;
            }

            return result;
        }

        /// <summary>
        /// Overwrites ReturnUrl on the caller's model before sending. There is no try/catch here,
        /// so a network error or malformed JSON reaches the caller as an exception, while a failed
        /// status or an empty body comes back as Success false.
        /// </summary>
        public async Task<ServiceResponseModel<ElementTransactionUrlResultModel>> GetElementTransactionUrl(GetElementTransactionUrlModel getElementTransactionUrlModel)
        {
            getElementTransactionUrlModel.ReturnUrl = GetReturnUrl();

            var result = new ServiceResponseModel<ElementTransactionUrlResultModel>();
            var response = await _httpClient.PostAsJsonAsync("api/booking/getelementtransactionurl", getElementTransactionUrlModel);

            //Successful
            if (response.IsSuccessStatusCode)
            {
                var apiResponse = await response.Content.ReadAsStringAsync();

                if (string.IsNullOrEmpty(apiResponse))
                {
                    result.Message = "Unable to book reservation.";
                    result.Success = false;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ServiceResponseModel<ElementTransactionUrlResultModel>>(apiResponse);

                    if (result == null)
                    {
                        result = new ServiceResponseModel<ElementTransactionUrlResultModel>();
                        result.Message = "Unable to book reservation.";
                        result.Success = false;
                    }
                }
            }
            else
            {
                result.Message = "Unable to retrieve available days.";
                result.Success = false;
            }

            return result;
        }

        //BUILD EPAY RETURN URL AFTER EPAY SUCCESS TRANSACTION
        private string GetReturnUrl()
        {
            // UriBuilder keeps the scheme, host and port of the base address, and setting Path
            // replaces any path the base address had.
            UriBuilder uriBuilder = new UriBuilder(_navManager.BaseUri);
            uriBuilder.Path = "epay";

            // Hotel is always present: if the data service or its reservation is missing, the
            // null-conditional chain gives null and the value falls back to an empty string.
            var query = new Dictionary<string, string>()
            {
                { "Hotel", _appDataService?.ReservationModel?.HotelId.ToString() ?? "" }
            };
            // Key is added only when it has non-whitespace text, so a blank key leaves the query
            // with Hotel alone.
            if (!string.IsNullOrWhiteSpace(_appDataService?.Key))
            {
                query.Add("Key", _appDataService?.Key ?? "");
            }
            // AddQueryString encodes each value and appends the pairs after ? and &. For example,
            // with hotel id 12 and a key set, the URL ends in epay?Hotel=12&Key= followed by the
            // encoded key.
            return QueryHelpers.AddQueryString(uriBuilder.ToString(), query);
        }
    }
}
