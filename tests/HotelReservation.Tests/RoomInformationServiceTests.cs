/*
 * Checks that RoomInformationService turns a bad server answer into its fixed failure result. Each
 * case gives the service an HttpClient whose handler returns one canned status and body. The test
 * then calls both lookups and expects Success false with that lookup's set message.
 */
using System.Net;
using HotelReservation.Client.Services;
using HotelReservation.Shared.RoomInformationModels;

namespace HotelReservation.Tests;

/// <summary>
/// RoomInformationService's failure answers, over a server that answers badly.
/// </summary>
public class RoomInformationServiceTests
{
    /// <summary>
    /// Answers every request with the same status and body, without any network, so each case
    /// decides exactly what the service reads.
    /// </summary>
    private class AnswerHandler : HttpMessageHandler
    {
        private readonly HttpStatusCode _status;
        private readonly string _body;

        public AnswerHandler(HttpStatusCode status, string body)
        {
            _status = status;
            _body = body;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            => Task.FromResult(new HttpResponseMessage(_status) { Content = new StringContent(_body) });
    }

    [Theory]
    [InlineData(HttpStatusCode.InternalServerError, "{\"success\":true}")]
    [InlineData(HttpStatusCode.OK, "")]
    [InlineData(HttpStatusCode.OK, "null")]
    public async Task A_failed_status_an_empty_body_or_null_give_the_fixed_failure(HttpStatusCode status, string body)
    {
        // The base address lets the service's relative request paths resolve; the handler never
        // looks at the request itself.
        var service = new RoomInformationService(new HttpClient(new AnswerHandler(status, body)) { BaseAddress = new Uri("http://localhost/") });

        var rates = await service.GetRoomRates(new GetRoomRatesModel());
        var formData = await service.GetRoomFormData(1);

        Assert.False(rates.Success);
        Assert.Equal("Unable to retrieve room rates.", rates.Message);
        Assert.False(formData.Success);
        Assert.Equal("Unable to retrieve room form data.", formData.Message);
    }
}
