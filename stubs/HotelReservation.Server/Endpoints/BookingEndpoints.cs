// Stand-in for the hotel booking API server: the booking routes under api/booking. A booking
// needs the guest's names and email, a rate and room still open, and payment: none for a
// ValueAdd rate, else a DataCap token the stand-in issued or an approved card-frame transaction.
using System.ComponentModel.DataAnnotations;
using ESS.Server.Core.Responses;
using HotelReservation.Server.CardServices;
using HotelReservation.Server.Data;
using HotelReservation.Shared.ReservationInformationModels;
using static HotelReservation.Server.Endpoints.RoomInformationEndpoints;

namespace HotelReservation.Server.Endpoints;

public static class BookingEndpoints
{
    public static void Map(WebApplication app)
    {
        app.MapPost("api/booking/getelementtransactionurl", (GetElementTransactionUrlModel model, HotelStore store) =>
        {
            if (model.ReservationModel is null || string.IsNullOrWhiteSpace(model.ReturnUrl))
                return Failure<ElementTransactionUrlResultModel>("A reservation and a return address are required.");

            var transactionSetupId = Guid.NewGuid().ToString("N");
            store.ElementSetups[transactionSetupId] = new ElementSetup { ReservationModel = model.ReservationModel, ReturnUrl = model.ReturnUrl };
            return Success(new ElementTransactionUrlResultModel { TransactionUrl = $"/element/card?TransactionSetupID={transactionSetupId}" });
        });

        app.MapPost("api/booking/bookreservation", (BookingModel model, HotelStore store) =>
        {
            var reservation = model.ReservationModel;
            var transactionId = Guid.NewGuid().ToString("N");
            CardResult? card = null;

            // The card frame's return sends only the transaction: the reservation is the one
            // stored when its card page was set up.
            if (!string.IsNullOrWhiteSpace(model.TransactionId))
            {
                if (!store.ElementSetups.TryGetValue(model.TransactionId, out var setup) || setup.PaymentAccountId is null || setup.PaymentAccountId != model.PaymentAccountId)
                    return Refuse("Unknown card transaction.");
                reservation = setup.ReservationModel;
                card = setup.Card;
                transactionId = model.TransactionId;
            }

            var hotel = store.Hotel(reservation?.HotelId);
            var contact = reservation?.GuestInformationModel?.ContactInfoModel;
            var room = reservation?.RoomInformationModel;
            if (hotel is null || room is null)
                return Refuse("Unknown hotel or room.");
            if (string.IsNullOrWhiteSpace(contact?.FirstName) || string.IsNullOrWhiteSpace(contact.LastName) || string.IsNullOrWhiteSpace(contact.Email) || !new EmailAddressAttribute().IsValid(contact.Email))
                return Refuse("The guest's first name, last name and email are required.");

            var rate = hotel.Rates.FirstOrDefault(r => r.RateId == room.RateModel?.RateId);
            if (rate is null || room.EndDate is null || RoomRules.DailyCosts(hotel, room.StartDate, room.EndDate.Value, rate.RateId, room.RoomModel?.RmTypeId ?? 0,
                    room.NumberOfAdults + room.NumberOfChildren, room.SpecialCodeDetailsModel, null, store.Today) is null)
                return Refuse("The room is no longer available for this stay.");

            if (!rate.IsValueAdd && card is null)
            {
                var token = reservation!.GuestInformationModel?.PaymentModel?.Token;
                if (hotel.DataCapTokenIntegrationModel is null || token is null || !store.DataCapTokens.TryRemove(token, out card) || card.HotelId != hotel.HotelId)
                    return Refuse("A valid payment is required.");
            }

            // A card-frame transaction books once.
            if (!string.IsNullOrWhiteSpace(model.TransactionId))
                store.ElementSetups.TryRemove(transactionId, out _);
            store.Bookings[transactionId] = hotel.HotelId;
            return Success(new BookingResultModel
            {
                ConfirmationNumber = store.NextConfirmationNumber(hotel.HotelId),
                TransactionId = transactionId,
                CcTypeModel = card?.CcTypeModel,
                CCLastFour = card?.LastFour
            });
        });
    }

    private static IResult Refuse(string message)
        => Results.BadRequest(new ServiceResponseModel<BookingResultModel> { Success = false, Message = message });
}
