using ESS.Server.Core.Responses;
using HotelReservation.Shared.Interfaces;
using HotelReservation.Shared.RoomInformationModels;
using Newtonsoft.Json;
using System.Net.Http.Json;

namespace HotelReservation.Client.Services
{
    /// <summary>
    /// Client calls for room search data. Each method turns a failed status, an empty body or a
    /// body that parses to null into a new response model with Success false, so callers can read
    /// Success without a null check. Network errors are not caught and reach the caller.
    /// </summary>
    public class RoomInformationService : IRoomInformationService
    {
        private readonly HttpClient httpClient;

        public RoomInformationService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// hotelId goes into the URL path. A parsed body is passed through unchanged, so its Success and Message come from
        /// the server.
        /// </summary>
        public async Task<ServiceResponseModel<RoomFormDataModel>> GetRoomFormData(short hotelId)
        {
            var response = await httpClient.GetAsync($"api/roominformation/getroomformdata/{hotelId}");
            ServiceResponseModel<RoomFormDataModel> result;
            if (response.IsSuccessStatusCode)
            {
                var apiResponse = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(apiResponse))
                {
                    result = new ServiceResponseModel<RoomFormDataModel>();
                    result.Message = "Unable to retrieve room form data.";
                    result.Success = false;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ServiceResponseModel<RoomFormDataModel>>(apiResponse);

                    if (result == null)
                    {
                        result = new ServiceResponseModel<RoomFormDataModel>();
                        result.Message = "Unable to retrieve room form data.";
                        result.Success = false;
                    }
                }
            }
            else
            {
                result = new ServiceResponseModel<RoomFormDataModel>();
                result.Message = "Unable to retrieve room form data.";
                result.Success = false;
            }
            return result;
        }

        /// <summary>
        /// One entry a day for a year from the first of StartDate's month. A parsed body is passed through unchanged, so its Success and Message come from
        /// the server.
        /// </summary>
        public async Task<ServiceResponseModel<IEnumerable<DayAvailabilityModel>>> GetAvailableDays(GetAvailableDaysModel getAvailableDaysModel)
        {
            var response = await httpClient.PostAsJsonAsync("api/roominformation/getavailabledays", getAvailableDaysModel);
            ServiceResponseModel<IEnumerable<DayAvailabilityModel>> result;
            if (response.IsSuccessStatusCode)
            {
                var apiResponse = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(apiResponse))
                {
                    result = new ServiceResponseModel<IEnumerable<DayAvailabilityModel>>();
                    result.Message = "Unable to retrieve available days.";
                    result.Success = false;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ServiceResponseModel<IEnumerable<DayAvailabilityModel>>>(apiResponse);

                    if (result == null)
                    {
                        result = new ServiceResponseModel<IEnumerable<DayAvailabilityModel>>();
                        result.Message = "Unable to retrieve available days.";
                        result.Success = false;
                    }
                }
            }
            else
            {
                result = new ServiceResponseModel<IEnumerable<DayAvailabilityModel>>();
                result.Message = "Unable to retrieve available days.";
                result.Success = false;
            }
            return result;
        }

        /// <summary>
        /// The rates open to the stay, guests and special code, each with its priced rooms. A parsed body is passed through unchanged, so its Success and Message come from
        /// the server.
        /// </summary>
        public async Task<ServiceResponseModel<List<RateModel>>> GetRoomRates(GetRoomRatesModel getRoomRatesModel)
        {
            var response = await httpClient.PostAsJsonAsync("api/roominformation/getroomrates", getRoomRatesModel);
            ServiceResponseModel<List<RateModel>> result;
            if (response.IsSuccessStatusCode)
            {
                var apiResponse = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(apiResponse))
                {
                    result = new ServiceResponseModel<List<RateModel>>();
                    result.Message = "Unable to retrieve room rates.";
                    result.Success = false;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ServiceResponseModel<List<RateModel>>>(apiResponse);

                    if (result == null)
                    {
                        result = new ServiceResponseModel<List<RateModel>>();
                        result.Message = "Unable to retrieve room rates.";
                        result.Success = false;
                    }
                }
            }
            else
            {
                result = new ServiceResponseModel<List<RateModel>>();
                result.Message = "Unable to retrieve room rates.";
                result.Success = false;
            }
            return result;
        }

        /// <summary>
        /// One daily cost a night of the stay, requests included. A parsed body is passed through unchanged, so its Success and Message come from
        /// the server.
        /// </summary>
        public async Task<ServiceResponseModel<RoomCostResultModel>> GetRoomCost(GetRoomCostModel getRoomCostModel)
        {
            var response = await httpClient.PostAsJsonAsync("api/roominformation/getroomcost", getRoomCostModel);
            ServiceResponseModel<RoomCostResultModel> result;
            if (response.IsSuccessStatusCode)
            {
                var apiResponse = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(apiResponse))
                {
                    result = new ServiceResponseModel<RoomCostResultModel>();
                    result.Message = "Unable to retrieve room cost.";
                    result.Success = false;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ServiceResponseModel<RoomCostResultModel>>(apiResponse);

                    if (result == null)
                    {
                        result = new ServiceResponseModel<RoomCostResultModel>();
                        result.Message = "Unable to retrieve room cost.";
                        result.Success = false;
                    }
                }
            }
            else
            {
                result = new ServiceResponseModel<RoomCostResultModel>();
                result.Message = "Unable to retrieve room cost.";
                result.Success = false;
            }
            return result;
        }
    }
}
