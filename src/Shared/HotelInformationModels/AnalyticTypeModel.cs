/*
 * The three kinds an AnalyticDetailsModel entry can name: GTM, GA and Facebook.
 */
namespace HotelReservation.Shared.HotelInformationModels;

public enum AnalyticTypeModel
{
    GTM,
    GA,
    Facebook
}
